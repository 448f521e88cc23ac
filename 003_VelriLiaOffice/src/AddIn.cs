using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using VelriLia.Common;
using VelriLia.Common.Utils;
using VelriLia.Office.UI;

namespace VelriLia.Office
{
    /// <summary>
    /// 加载项入口：Office（Word、Excel或PowerPoint）加载本加载项时调用，返回作为任务窗格的控件
    /// </summary>
    public static class AddIn
    {
        /// <summary>
        /// Restores the sign-in and model settings (asking for them when there are neither), fetches
        /// the prompt commands and knowledge hubs, and builds the pane for the host's Application.
        /// Null when the user closes the sign-in without signing in.
        /// </summary>
        public static async Task<UserControl> StartAsync(object application)
        {
            if (Static.LocalData == null && Static.GetAIModelConfig(true) == null)
            {
                using (var dlg = new DlgUnifiedLogin())
                {
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        return null;
                    }
                }
            }
            var product = application is Microsoft.Office.Interop.Excel.Application ? "ExcelGpt" : application is Microsoft.Office.Interop.PowerPoint.Application ? "PptGpt" : "WordGpt";
            var (cmds, khubs) = await FetchAsync(product);
            return CreatePane(application, cmds, khubs);
        }

        private static UserControl CreatePane(object application, List<PromptTemp> cmds, List<ApplicationData> khubs)
        {
            if (application is Microsoft.Office.Interop.Excel.Application excel)
            {
                return new UCAIBuffExcel(cmds, khubs, excel);
            }
            if (application is Microsoft.Office.Interop.PowerPoint.Application ppt)
            {
                return new UCAIBuffPpt(cmds, khubs, ppt);
            }
            return new UCAIBuffWord(cmds, khubs, (Microsoft.Office.Interop.Word.Application)application);
        }

        /// <summary>
        /// The prompt commands of the product and the user's knowledge hubs; a fetch that fails gives an empty list.
        /// </summary>
        public static async Task<(List<PromptTemp>, List<ApplicationData>)> FetchAsync(string product)
        {
            var cmds = await InfoUtils.GetPromptTemp(Static.ConnectionManager.GetApiUrl(), product) ?? new List<PromptTemp>();
            var khubs = new List<ApplicationData>();
            try
            {
                khubs = await InfoUtils.GetAppList(Static.ConnectionManager.GetKhubBackendUrl(), Static.LocalData?.UserId, Static.LocalData?.Token);
            }
            catch (Exception ex)
            {
                CommonUtils.LogError(ex.Message, "GetAppList");
            }
            return (cmds, khubs);
        }
    }
}
