/*
 * Shows a dialog where the user either signs in to an account or enters a custom model ID, API key
 * and base URL. Two checkboxes act as exclusive options that decide which panel is shown, the form
 * height, and whether the test button appears. On load, the stored model config fills the
 * custom-model fields, and its URL is matched back to a preset name when one fits. In account
 * mode, OK runs LoginAsync, which posts the hashed password, registers the returned token with a
 * second request, writes the login data to a JSON file, and then saves the model config with
 * server type 0. In custom mode, OK saves the config with server type 1. The public string fields
 * carry the login result back to the caller once the dialog returns OK.
 */
using VelriLia.Common;
using VelriLia.Common.Entity;
using VelriLia.Common.Utils;
using Newtonsoft.Json;
using OfficeAI;
using OfficeAI.Chat;
using ChatResult = OfficeAI.Chat.ChatResult;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace VelriLia.Office
{
    /// <summary>
    /// 整合登录+模型配置的统一对话框
    /// </summary>
    public partial class DlgUnifiedLogin : UIForm
    {
        /// <summary>
        /// Login state as text: "0" after a failed or rejected login, "1" after an accepted one,
        /// and "2" when the account's expiry date is later than now.
        /// </summary>
        public string IsLogin = "";

        /// <summary>
        /// Expiry date as yyyy-MM-dd. It is set to yesterday when the server sends no expiry or the
        /// value cannot be parsed. It stays unchanged when the parsed date is not in the future.
        /// </summary>
        public string LastTime = "";

        public string Token = "";

        /// <summary>
        /// Holds the result of Zip.GetMD5_32 on the typed password, not the plain text; LoginAsync
        /// also copies it into SN.
        /// </summary>
        public string Password = "";

        public string PhoneNO = "";

        public string UserId = "";

        public string SN = "";

        public string UserName = "";

        /// <summary>
        /// These four URL fields are filled once in the constructor from ConnectionManager.
        /// </summary>
        private string _webUrl = "";

        private string _portalUrl = "";

        private string _RegUrl = "";

        private string _ChangePassUrl = "";

        /// <summary>
        /// Exposed through the LocalData property; LoginAsync does not assign it and writes
        /// Static.LocalData instead.
        /// </summary>
        private VelriLia.Common.LocalData _localData = null;

        /// <summary>
        /// Maps each combo item text to its base URL. The keys must match the designer items of
        /// txtAPIUrl exactly, because LoadModelConfig and the selection handler both look up by
        /// item text.
        /// </summary>
        private Dictionary<string, string> _apiUrlMap = new Dictionary<string, string>
		{
			{
				"DeepSeek",
				"https://api.deepseek.com/v1"
			},
			{
				"阿里百炼",
				"https://dashscope.aliyuncs.com/compatible-mode/v1"
			},
			{
				"智谱",
				"https://open.bigmodel.cn/api/paas/v4"
			},
			{
				"内网Ollama",
				"http://[Ollama服务器IP地址]:11434/v1"
			}
		};

        public string WebUrl
        {
            get
            {
                return this._webUrl;
            }
            set
            {
                this._webUrl = value;
            }
        }

        /// <summary>
        /// 门户地址
        /// </summary>
        public string PortalUrl
        {
            get
            {
                return this._portalUrl;
            }
            set
            {
                this._portalUrl = value;
            }
        }

        public string RegUrl
        {
            get
            {
                return this._RegUrl;
            }
            set
            {
                this._RegUrl = value;
            }
        }

        public string ChangePassUrl
        {
            get
            {
                return this._ChangePassUrl;
            }
            set
            {
                this._ChangePassUrl = value;
            }
        }

        /// <summary>
        /// 本地登录数据
        /// </summary>
        public LocalData LocalData
        {
            get
            {
                return this._localData;
            }
            set
            {
                this._localData = value;
            }
        }

        /// <summary>
        /// 构造函数：根据参数勾选登录或自定义模型
        /// </summary>
        /// <param name="accountLogin">true：默认登录，false：使用自定义模型</param>
        public DlgUnifiedLogin(bool accountLogin = true)
        {
            this.InitializeComponent();
            // All four URLs are read only here; LoginAsync calls GetApiUrl again for the token
            // request instead of using WebUrl.
            this.WebUrl = VelriLia.Common.Static.ConnectionManager.GetApiUrl();
            this.PortalUrl = VelriLia.Common.Static.ConnectionManager.GetPortalUrl();
            this.RegUrl = VelriLia.Common.Static.ConnectionManager.GetRegUrl();
            this.ChangePassUrl = VelriLia.Common.Static.ConnectionManager.GetChangePassUrl();
            // The handlers are attached before the initial Checked values are set, so those
            // assignments go through the same exclusion and height logic as user clicks. The final
            // UpdatePanelVisibility call covers the case where no handler fires.
            this.cbxAccountLogin.CheckedChanged += new EventHandler(this.cbxAccountLogin_CheckedChanged);
            this.cbxCustomModel.CheckedChanged += new EventHandler(this.cbxCustomModel_CheckedChanged);
            this.txtAPIUrl.SelectedIndexChanged += new EventHandler(this.txtAPIUrl_SelectedIndexChanged);
            this.cbxAccountLogin.Checked = accountLogin;
            this.cbxCustomModel.Checked = !accountLogin;
            this.UpdatePanelVisibility();
        }

        /// <summary>
        /// Keeps exactly one box checked. Checking this box clears the other one. Unchecking it
        /// while the other is also unchecked re-checks it, and if the control raises CheckedChanged
        /// for that assignment, the nested call takes the first branch.
        /// </summary>
        private void cbxAccountLogin_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cbxAccountLogin.Checked)
            {
                this.cbxCustomModel.Checked = false;
            }
            else if (!this.cbxCustomModel.Checked)
            {
                this.cbxAccountLogin.Checked = true;
            }
            this.UpdateFormHeight();
            this.UpdatePanelVisibility();
        }

        /// <summary>
        /// Mirror of the account handler, so unchecking the only checked box is undone.
        /// </summary>
        private void cbxCustomModel_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cbxCustomModel.Checked)
            {
                this.cbxAccountLogin.Checked = false;
            }
            else if (!this.cbxAccountLogin.Checked)
            {
                this.cbxCustomModel.Checked = true;
            }
            this.UpdateFormHeight();
            this.UpdatePanelVisibility();
        }

        /// <summary>
        /// At 355, the fill area is 355 − 30 title padding − 50 checkboxes − 65 buttons = 210, and
        /// the URL combo ends at 204 + 38 = 242, so it would be cut off. At 400, the area is 255
        /// and all custom fields fit.
        /// </summary>
        private void UpdateFormHeight()
        {
            if (this.cbxAccountLogin.Checked)
            {
                base.Height = 355;
                return;
            }
            base.Height = 400;
        }

        /// <summary>
        /// The test button applies only to custom models, so it is hidden in account mode.
        /// </summary>
        private void UpdatePanelVisibility()
        {
            this.panelAccountLogin.Visible = this.cbxAccountLogin.Checked;
            this.panelCustomModel.Visible = this.cbxCustomModel.Checked;
            this.btnTest.Visible = this.cbxCustomModel.Checked;
        }

        private void DlgUnifiedLogin_Load(object sender, EventArgs e)
        {
            // Runs in both modes, so switching to the custom panel later shows the stored values.
            this.LoadModelConfig();
        }

        private void LoadModelConfig()
        {
            try
            {
                AIModelConfig aIModelConfig = VelriLia.Common.Static.GetAIModelConfig(true);
                if (aIModelConfig != null)
                {
                    this.txtModelID.Text = (aIModelConfig.ModelID ?? "");
                    this.txtAPIKey.Text = (aIModelConfig.APIKey ?? "");
                    string apiUrl = aIModelConfig.APIUrl ?? "";
                    bool matched = false;
                    foreach (object item in this.txtAPIUrl.Items)
                    {
                        string key = item.ToString() ?? "";
                        if (this._apiUrlMap.TryGetValue(key, out var value) && value == apiUrl)
                        {
                            this.txtAPIUrl.SelectedItem = item;
                            matched = true;
                            break;
                        }
                    }
                    if (!matched)
                    {
                        this.txtAPIUrl.Text = apiUrl;
                    }
                }
                else
                {
                    // With no stored config, preselecting the first preset makes the selection
                    // handler fill in its URL.
                    this.txtAPIUrl.SelectedItem = "DeepSeek";
                }
            }
            catch (Exception ex)
            {
                UIMessageBox.ShowError("加载模型配置失败: " + ex.Message, false, 0);
            }
        }

        private void txtAPIUrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.txtAPIUrl.SelectedItem != null)
            {
                string key = this.txtAPIUrl.SelectedItem?.ToString() ?? "";
                if (this._apiUrlMap.TryGetValue(key, out var value))
                {
                    this.txtAPIUrl.Text = value;
                }
            }
        }

        private void linkLabelForgetPwd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the reset page modally in the embedded browser, using this form's style.
            DlgBrowser2 dlgBrowser = new DlgBrowser2("重置密码", this.ChangePassUrl)
            {
                Style = base.Style
            };
            dlgBrowser.Size = new System.Drawing.Size(500, 390);
            dlgBrowser.ShowDialog();
        }

        private void linkLabelRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same as the reset link, but with the registration URL and a taller window.
            DlgBrowser2 dlgBrowser = new DlgBrowser2("注册-注册失败可联系我们，微信：demo_helpdesk", this.RegUrl)
            {
                Style = base.Style
            };
            dlgBrowser.Size = new System.Drawing.Size(500, 670);
            dlgBrowser.ShowDialog();
        }

        /// <summary>
        /// 确认按钮：根据勾选状态执行登录或保存模型配置
        /// </summary>
        private async void btnOK_Click(object sender, EventArgs e)
        {
            // Account mode disables both buttons during the await, so a second login cannot start
            // and the dialog cannot be cancelled midway. The buttons are restored only on failure,
            // because on success LoginAsync has already set DialogResult to OK.
            if (this.cbxAccountLogin.Checked)
            {
                string originalText = this.btnOK.Text;
                this.btnOK.Text = "登录中";
                this.btnOK.Enabled = false;
                this.btnCancel.Enabled = false;
                try
                {
                    if (await this.LoginAsync())
                    {
                        // The model fields are still saved, with ServerType 0. closeDialog is
                        // false because the result is already OK.
                        this.SaveModelConfig(false);
                    }
                    else
                    {
                        this.btnOK.Text = originalText;
                        this.btnOK.Enabled = true;
                        this.btnCancel.Enabled = true;
                    }
                }
                catch
                {
                    this.btnOK.Text = originalText;
                    this.btnOK.Enabled = true;
                    this.btnCancel.Enabled = true;
                }
            }
            else
            {
                // Custom mode saves without checking the connection; testing is a separate,
                // optional button.
                this.SaveModelConfig(true);
            }
        }

        /// <summary>
        /// 检测登录是否成功
        /// </summary>
        /// <returns>登录是否成功</returns>
        private async Task<bool> LoginAsync()
        {
            // text collects a step trace that is logged only when an exception reaches the outer
            // catch.
            string text = "1、开始登录";
            try
            {
                VelriLia.Common.LoginData loginData = new VelriLia.Common.LoginData();
                loginData.account = this.txtPhone.Text;
                // The password is hashed with the system default encoding, and the same hash is
                // sent to the server, kept in Password and later stored as SN.
                string value = (this.Password = Zip.GetMD5_32(this.txtPassword.Text, System.Text.Encoding.Default));
                loginData.password = value;
                string text2 = VelriLia.Common.Utils.CommonUtils.ToJson(loginData);
                text += (string.IsNullOrEmpty(text2) ? "\n2、序列化错误" : "\n2、序列化完成");
                // Any failure of this request lands in the outer catch, which adds a
                // forgotten-password hint when the message is the HttpClient 400 text.
                string text3 = await VelriLia.Common.Utils.HttpHelper.PostAsync(VelriLia.Common.Static.ConnectionManager.portalOriginalUrl1 + "api/v1/users/actions/login?apiKey=YOUR_API_KEY", text2, 10);
                text += "\n3、请求完成";
                dynamic obj = VelriLia.Common.Utils.CommonUtils.FromJson<object>(text3);
                text += "\n4、解析完成\n";
                // A non-empty message field counts as a login failure. Every exception in this
                // block, including the one thrown on purpose, is replaced with the same
                // wrong-password text.
                try
                {
                    if (!string.IsNullOrEmpty((string)Convert.ToString(obj.message)))
                    {
                        throw new Exception(obj.message);
                    }
                }
                catch
                {
                    throw new Exception("密码输入错误，如果忘记密码可点击【忘记密码】按钮重置密码登录");
                }
                // The second request registers the access token for the user id. The reply must
                // parse as an integer of 1 or more for the login to count, and a non-numeric reply
                // throws into the outer catch.
                bool num = Convert.ToInt32(await VelriLia.Common.Utils.HttpHelper.GetAsync((string)(VelriLia.Common.Static.ConnectionManager.GetApiUrl() + string.Format("SetUserToken?id={0}&token={1}", obj.user.id, obj.accessToken)), 5)) >= 1;
                text += "\n5、授权请求完成";
                if (num)
                {
                    this.IsLogin = "1";
                    this.SN = this.Password;
                    this.Token = obj.accessToken;
                    this.UserId = obj.user.id;
                    string obj2 = obj.user.displayName;
                    this.UserName = ((!string.IsNullOrEmpty(obj2)) ? obj2 : obj.user.userName);
                    this.PhoneNO = obj.user.mobile;
                    // gptLastTime is split on '-', and its first three parts are read as year,
                    // month and day. A value with a time after the day makes the third part
                    // non-numeric, so the catch sets LastTime to yesterday and IsLogin stays "1".
                    if (obj.user.gptLastTime != null)
                    {
                        text += "\n6、有效用户";
                        try
                        {
                            string[] array = ((string)obj.user.gptLastTime).Split('-');
                            int year = Convert.ToInt32(array[0]);
                            int month = Convert.ToInt32(array[1]);
                            int day = Convert.ToInt32(array[2]);
                            DateTime dateTime3 = new DateTime(year, month, day);
                            // Because the new DateTime is at midnight, an expiry of today is
                            // already not later than now and leaves IsLogin at "1".
                            if (dateTime3 > DateTime.Now)
                            {
                                this.IsLogin = "2";
                                this.LastTime = dateTime3.ToString("yyyy-MM-dd");
                                text += "\n7、VIP用户";
                            }
                        }
                        catch (Exception ex2)
                        {
                            text = text + "\n8、异常" + ex2.Message;
                            this.LastTime = DateTime.Now.AddDays(-1.0).ToString("yyyy-MM-dd");
                        }
                    }
                    else
                    {
                        text += "\n6、无效用户";
                        this.LastTime = DateTime.Now.AddDays(-1.0).ToString("yyyy-MM-dd");
                    }
                    text += "\n8、开始初始化";
                    // Failures while saving the login data are swallowed, so an accepted user
                    // still gets DialogResult OK. LoginFilePath1 is tried only when writing to
                    // LoginFilePath throws.
                    try
                    {
                        string userName = this.UserName;
                        string userId = this.UserId;
                        string token = this.Token;
                        string sN = this.SN;
                        string password = this.Password;
                        string phoneNO = this.PhoneNO;
                        string mac = VelriLia.Common.Utils.CommonUtils.Mac;
                        string localIP = VelriLia.Common.Utils.CommonUtils.GetLocalIP();
                        string lastTime = this.LastTime;
                        string isLogin = this.IsLogin;
                        DateTime now = DateTime.Now;
                        // The new LocalData is assigned to Static.LocalData for the running
                        // process and also serialized to the file. Arguments are positional, with
                        // the current time passed as a tick string.
                        VelriLia.Common.LocalData localData2 = (VelriLia.Common.Static.LocalData = new VelriLia.Common.LocalData(userName, userId, token, sN, password, phoneNO, mac, localIP, lastTime, isLogin, now.Ticks.ToString(), 0));
                        string json2 = VelriLia.Common.Utils.CommonUtils.ToJson(localData2);
                        try
                        {
                            VelriLia.Common.Utils.CommonUtils.WriteJsonFile(VelriLia.Common.Static.LoginFilePath, json2);
                        }
                        catch
                        {
                            VelriLia.Common.Utils.CommonUtils.WriteJsonFile(VelriLia.Common.Static.LoginFilePath1, json2);
                        }
                        text += "\n9、配置文件完成初始化";
                    }
                    catch
                    {
                    }
                    // This ends the modal dialog; btnOK_Click still saves the model config before
                    // the form goes away.
                    base.DialogResult = DialogResult.OK;
                    return true;
                }
                // A rejected token registration returns false without a message; btnOK_Click then
                // restores the buttons.
                this.IsLogin = Convert.ToString(0);
                return false;
            }
            catch (Exception ex)
            {
                // Every exception, from the network, parsing or the wrong-password check, shows
                // the same advice box, with an extra hint for the 400 text. The trace is then
                // logged with the account name typed in txtPhone.
                text = text + "\n11、异常" + ex.Message;
                this.IsLogin = Convert.ToString(0);
                string text4 = "";
                if (ex.Message.Contains("Response status code does not indicate success: 400 (Bad Request)."))
                {
                    text4 = "\n如果忘记密码可点击【忘记密码】按钮重置密码登录";
                }
                MessageBox.Show("1、请勿使用VPN\n2、校园网连接不稳定时请连接手机热点\n3、忘记密码可点击【忘记密码】按钮重置密码登录\n若多次连接失败可联系我们配合排查(微信：demo_helpdesk)" + text4, "登录失败，请确保网络连接正常");
                VelriLia.Common.Utils.CommonUtils.LogError(text, this.txtPhone.Text + "登录异常");
                return false;
            }
        }

        /// <summary>
        /// 测试按钮：测试自定义模型连接
        /// </summary>
        private async void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                string modelId = this.txtModelID.Text?.Trim();
                string apiKey = this.txtAPIKey.Text?.Trim();
                string apiUrl = this.txtAPIUrl.Text?.Trim();
                if (string.IsNullOrEmpty(modelId))
                {
                    UIMessageBox.ShowWarning("请输入模型ID", false, 0);
                }
                else if (string.IsNullOrEmpty(apiKey))
                {
                    UIMessageBox.ShowWarning("请输入API Key", false, 0);
                }
                else if (string.IsNullOrEmpty(apiUrl))
                {
                    UIMessageBox.ShowWarning("请输入或选择API Url地址", false, 0);
                }
                else
                {
                    this.btnTest.Enabled = false;
                    this.btnTest.Text = "测试中...";
                    ChatRequest req = new ChatRequest
                    {
                        Messages = new ChatMessage[1]
                        {
                            new ChatMessage(ChatMessageRole.User, "请回复OK")
                        },
                        Model = modelId
                    };
                    OfficeAIAPI api = new OfficeAIAPI(apiKey)
                    {
                        ApiUrlFormat = apiUrl.TrimEnd('/') + "/chat/completions"
                    };
                    string responseContent = "";
                    try
                    {
                        // Each streamed chunk is added to responseContent by
                        // Helper.ExtractChatContent; the test passes only if some text arrived.
                        await api.Chat.StreamChatAsync(req, delegate (ChatResult res)
                        {
                            Helper.ExtractChatContent(res, ref responseContent);
                        });
                        if (!string.IsNullOrEmpty(responseContent))
                        {
                            UIMessageBox.ShowSuccess("测试通过！连接正常。", false, 0);
                        }
                        else
                        {
                            UIMessageBox.ShowWarning("测试完成，但未收到有效回复。请检查模型ID是否正确。", false, 0);
                        }
                    }
                    catch (Exception ex)
                    {
                        UIMessageBox.ShowError("测试失败：" + ex.Message, false, 0);
                    }
                }
            }
            finally
            {
                // The finally block also runs after the validation warnings, so the button is
                // reset even when no request was sent.
                this.btnTest.Enabled = true;
                this.btnTest.Text = "测 试";
            }
        }

        /// <summary>
        /// ServerType is 1 when the custom box is checked and 0 otherwise. The trimmed fields are
        /// saved in both modes, so an account login also stores whatever is in the hidden custom
        /// panel. On an error the message box is shown, and closeDialog has no effect.
        /// </summary>
        private void SaveModelConfig(bool closeDialog)
        {
            try
            {
                VelriLia.Common.Entity.AIModelConfig config = new VelriLia.Common.Entity.AIModelConfig
                {
                    ModelID = this.txtModelID.Text?.Trim() ?? "",
                    APIKey = this.txtAPIKey.Text?.Trim() ?? "",
                    APIUrl = this.txtAPIUrl.Text?.Trim() ?? "",
                    ServerType = (this.cbxCustomModel.Checked ? 1 : 0)
                };
                VelriLia.Common.Static.SaveConfig(config);
                VelriLia.Common.Static.GetAIModelConfig(true);
                if (this.cbxCustomModel.Checked)
                {
                    // The success box is shown only in custom mode; after an account login the
                    // dialog closes silently.
                    UIMessageBox.ShowSuccess("配置保存成功！请重启Office或WPS软件切换至自定义模型。", false, 0);
                }
                if (closeDialog)
                {
                    base.DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                UIMessageBox.ShowError("保存配置失败: " + ex.Message, false, 0);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also gives this button DialogResult Cancel; setting it again and
            // calling Close keeps Cancel as the result.
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }
    }
}
