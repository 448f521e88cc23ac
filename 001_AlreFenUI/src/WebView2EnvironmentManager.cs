using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace AlreFen.UI
{
    /// <summary>
    /// The one WebView2 environment all CustomWebControls share.
    /// </summary>
    public static class WebView2EnvironmentManager
    {
        // The host's folder (Office's) is not writable, so the browser data goes under the
        // user's application data.
        private static readonly Lazy<Task<CoreWebView2Environment>> environment = new Lazy<Task<CoreWebView2Environment>>(
            () => CoreWebView2Environment.CreateAsync(null, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VelriLia", "WebView2")));

        /// <summary>
        /// Created on the first call and cached.
        /// </summary>
        public static Task<CoreWebView2Environment> GetEnvironmentAsync()
        {
            return environment.Value;
        }
    }
}
