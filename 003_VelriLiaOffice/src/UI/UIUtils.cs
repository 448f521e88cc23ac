using Microsoft.Win32;
using static VelriLia.Common.Static;
using VelriLia.Common.Utils;
using VelriLia.Office.Utils;
using Sunny.UI;
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace VelriLia.Office.UI
{
    public class UIUtils
    {
        /// <summary>
        /// Guards creation of the shared dialog so that threads which find it missing at the same
        /// moment build only one instance.
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// The one shared activation dialog, reused across calls until it is disposed or, for
        /// ShowActiveForm, disabled.
        /// </summary>
        private static UIForm form;

        /// <summary>
        /// Disposes the shared dialog and clears the field so the next show call builds a new one;
        /// any exception is swallowed and leaves the field unchanged.
        /// </summary>
        public static void DisposeInstance()
        {
            try
            {
                form.Dispose();
                form = null;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the shared dialog, building it when absent or disposed; the second check inside
        /// the lock stops a thread that waited on the lock from building it again.
        /// </summary>
        private static UIForm getInstance(string license, UIStyle uIStyle)
        {
            if (form == null || form.IsDisposed)
            {
                lock (_lock)
                {
                    if (form == null || form.IsDisposed)
                    {
                        // Width is the screen width divided by 2.3, at least 650, and height is
                        // width / 1.2, at least 700; a 1920 screen gives 834 wide, and 834 / 1.2 =
                        // 695 is raised to 700 high.
                        int curScreenWidth = (int)(global::Helper.GetScreenWidth() / 2.3);
                        curScreenWidth = (curScreenWidth < 650) ? 650 : curScreenWidth;
                        int curScreenHeight = (int)(curScreenWidth / 1.2);
                        curScreenHeight = (curScreenHeight < 700) ? 700 : curScreenHeight;
                        // The pay address template takes the stored phone number and the license
                        // key as its two placeholders.
                        string url = string.Format(ConnectionManager.PayUrl, LocalData.PhoneNO, license);
                        form = new DlgBrowserPay1(Strings.Activate, url);
                        form.Size = new System.Drawing.Size(curScreenWidth, curScreenHeight);
                        form.Style = uIStyle;
                    }
                }
            }

            return form;
        }

        /// <summary>
        /// Shows the shared dialog modeless, so control returns at once; any failure is ignored.
        /// </summary>
        public async static void ShowActiveForm1(string license, UIStyle style)
        {
            try
            {
                var dlg = getInstance(license, style);
                // A form must be shown on the thread that created it, so calls from other threads
                // are marshalled through Invoke.
                if (dlg.InvokeRequired)
                {
                    dlg.Invoke(new Action(() =>
                    {
                        dlg.Show();
                    }));
                }
                else
                {
                    dlg.Show();
                }
            }
            catch
            {


            }

        }

        /// <summary>
        /// Shows the dialog modally and blocks until it closes; unlike getInstance, it also
        /// rebuilds the dialog when it is disabled.
        /// </summary>
        public async static void ShowActiveForm(string license, UIStyle style, bool isEo = false)
        {
            try
            {
                if (form == null || form.IsDisposed || !form.Enabled)
                {
                    lock (_lock)
                    {
                        if (form == null || form.IsDisposed || !form.Enabled)
                        {                        
                            int curScreenWidth = (int)(global::Helper.GetScreenWidth() / 2.3);
                            curScreenWidth = (curScreenWidth < 650) ? 650 : curScreenWidth;
                            int curScreenHeight = (int)(curScreenWidth / 1.2);
                            curScreenHeight = (curScreenHeight < 700) ? 700 : curScreenHeight;
                            string url = string.Format(ConnectionManager.PayUrl, LocalData.PhoneNO, license);
                            form = new DlgBrowserPay1(Strings.Activate, url);
                            form.Size = new System.Drawing.Size(curScreenWidth, curScreenHeight);
                            form.Style = style;
                        }
                    }
                }

                if (form.InvokeRequired)
                {
                    form.Invoke(new Action(() =>
                    {
                        form.ShowDialog();
                    }));
                }
                else
                {
                    form.ShowDialog();
                }

                // With isEo the dialog is closed and disposed after it returns, so the next call
                // builds a new one because IsDisposed is then true.
                if (isEo)
                {
                    form.Close();
                    form.Dispose();
                }

                return;
            }
            catch (Exception ex)
            {
                // Errors are logged with the method name and not rethrown.
                CommonUtils.LogError(ex.Message, "ShowActiveForm");
            }
        }
    }
}
