/*
 * Dialog that, on load, gets the WebView2 environment, adds the browser, initializes it in that
 * environment and opens the URL; a failure in any step is logged under the title and leaves the
 * form without a page.
 */
using Microsoft.Web.WebView2.WinForms;
using Sunny.UI;
using System;

namespace VelriLia.Office
{
    /// <summary>
    /// 在WebView2中打开网页的对话框（注册、重置密码）；WebView2不可用时只记录错误
    /// </summary>
    public class DlgBrowser2 : UIForm
    {
        private readonly WebView2 webView = new WebView2 { Dock = System.Windows.Forms.DockStyle.Fill };

        private readonly string url;

        public DlgBrowser2(string title, string url)
        {
            Text = title;
            this.url = url;
            Load += async (s, e) =>
            {
                try
                {
                    var env = await AlreFen.UI.WebView2EnvironmentManager.GetEnvironmentAsync();
                    Controls.Add(webView);
                    await webView.EnsureCoreWebView2Async(env);
                    // Set only after initialization, so no default environment is created in its
                    // place.
                    webView.Source = new Uri(url);
                }
                catch (Exception ex)
                {
                    VelriLia.Common.Utils.CommonUtils.LogError(ex.Message, title);
                }
            };
        }
    }
}
