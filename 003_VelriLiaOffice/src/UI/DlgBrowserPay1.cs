/*
 * Payment dialog that behaves exactly as DlgBrowser2 does.
 */
namespace VelriLia.Office.UI
{
    /// <summary>
    /// 激活窗口：在WebView2中打开支付页面
    /// </summary>
    public class DlgBrowserPay1 : DlgBrowser2
    {
        public DlgBrowserPay1(string title, string url) : base(title, url)
        {
        }
    }
}
