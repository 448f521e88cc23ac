namespace VelriLia.Office
{
    partial class DlgUnifiedLogin
    {
        private global::System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelCheckBoxes = new global::System.Windows.Forms.FlowLayoutPanel();
            this.cbxAccountLogin = new global::Sunny.UI.UICheckBox();
            this.cbxCustomModel = new global::Sunny.UI.UICheckBox();
            this.panelAccountLogin = new global::System.Windows.Forms.Panel();
            this.uiTableLayoutPanelLinks = new global::System.Windows.Forms.TableLayoutPanel();
            this.linkLabelRegister = new global::System.Windows.Forms.LinkLabel();
            this.linkLabelForgetPwd = new global::System.Windows.Forms.LinkLabel();
            this.labelPassword = new global::System.Windows.Forms.Label();
            this.txtPassword = new global::Sunny.UI.UITextBox();
            this.labelPhone = new global::System.Windows.Forms.Label();
            this.txtPhone = new global::Sunny.UI.UITextBox();
            this.panelCustomModel = new global::System.Windows.Forms.Panel();
            this.txtAPIUrl = new global::Sunny.UI.UIComboBox();
            this.labelAPIUrl = new global::System.Windows.Forms.Label();
            this.txtAPIKey = new global::Sunny.UI.UITextBox();
            this.labelAPIKey = new global::System.Windows.Forms.Label();
            this.txtModelID = new global::Sunny.UI.UITextBox();
            this.labelModelID = new global::System.Windows.Forms.Label();
            this.panelBtns = new global::System.Windows.Forms.Panel();
            this.btnTest = new global::Sunny.UI.UIButton();
            this.btnCancel = new global::Sunny.UI.UIButton();
            this.btnOK = new global::Sunny.UI.UIButton();
            this.panelCheckBoxes.SuspendLayout();
            this.panelAccountLogin.SuspendLayout();
            this.uiTableLayoutPanelLinks.SuspendLayout();
            this.panelCustomModel.SuspendLayout();
            this.panelBtns.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCheckBoxes
            // 
            this.panelCheckBoxes.BackColor = global::System.Drawing.Color.LemonChiffon;
            this.panelCheckBoxes.Controls.Add(this.cbxAccountLogin);
            this.panelCheckBoxes.Controls.Add(this.cbxCustomModel);
            this.panelCheckBoxes.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.panelCheckBoxes.Location = new global::System.Drawing.Point(0, 30);
            this.panelCheckBoxes.Margin = new global::System.Windows.Forms.Padding(0);
            this.panelCheckBoxes.Name = "panelCheckBoxes";
            this.panelCheckBoxes.Padding = new global::System.Windows.Forms.Padding(5, 10, 5, 5);
            this.panelCheckBoxes.Size = new global::System.Drawing.Size(480, 50);
            this.panelCheckBoxes.TabIndex = 0;
            // 
            // cbxAccountLogin
            // 
            this.cbxAccountLogin.CheckBoxColor = global::System.Drawing.Color.Red;
            this.cbxAccountLogin.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.cbxAccountLogin.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbxAccountLogin.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.cbxAccountLogin.Location = new global::System.Drawing.Point(8, 13);
            this.cbxAccountLogin.MinimumSize = new global::System.Drawing.Size(1, 1);
            this.cbxAccountLogin.Name = "cbxAccountLogin";
            this.cbxAccountLogin.Size = new global::System.Drawing.Size(215, 28);
            this.cbxAccountLogin.TabIndex = 0;
            this.cbxAccountLogin.Text = "登录-使用软件默认模型";
            // 
            // cbxCustomModel
            // 
            this.cbxCustomModel.CheckBoxColor = global::System.Drawing.Color.Red;
            this.cbxCustomModel.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.cbxCustomModel.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cbxCustomModel.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.cbxCustomModel.Location = new global::System.Drawing.Point(229, 13);
            this.cbxCustomModel.MinimumSize = new global::System.Drawing.Size(1, 1);
            this.cbxCustomModel.Name = "cbxCustomModel";
            this.cbxCustomModel.Size = new global::System.Drawing.Size(224, 28);
            this.cbxCustomModel.TabIndex = 1;
            this.cbxCustomModel.Text = "免登录-使用自定义模型";
            // 
            // panelAccountLogin
            // 
            this.panelAccountLogin.Controls.Add(this.uiTableLayoutPanelLinks);
            this.panelAccountLogin.Controls.Add(this.labelPassword);
            this.panelAccountLogin.Controls.Add(this.txtPassword);
            this.panelAccountLogin.Controls.Add(this.labelPhone);
            this.panelAccountLogin.Controls.Add(this.txtPhone);
            this.panelAccountLogin.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.panelAccountLogin.Location = new global::System.Drawing.Point(0, 80);
            this.panelAccountLogin.Name = "panelAccountLogin";
            this.panelAccountLogin.Size = new global::System.Drawing.Size(480, 210);
            this.panelAccountLogin.TabIndex = 1;
            // 
            // uiTableLayoutPanelLinks
            // 
            this.uiTableLayoutPanelLinks.ColumnCount = 2;
            this.uiTableLayoutPanelLinks.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.uiTableLayoutPanelLinks.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.uiTableLayoutPanelLinks.Controls.Add(this.linkLabelRegister, 0, 0);
            this.uiTableLayoutPanelLinks.Controls.Add(this.linkLabelForgetPwd, 1, 0);
            this.uiTableLayoutPanelLinks.Location = new global::System.Drawing.Point(30, 175);
            this.uiTableLayoutPanelLinks.Name = "uiTableLayoutPanelLinks";
            this.uiTableLayoutPanelLinks.RowCount = 1;
            this.uiTableLayoutPanelLinks.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 26F));
            this.uiTableLayoutPanelLinks.Size = new global::System.Drawing.Size(420, 26);
            this.uiTableLayoutPanelLinks.TabIndex = 4;
            // 
            // linkLabelRegister
            // 
            this.linkLabelRegister.AutoSize = true;
            this.linkLabelRegister.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.linkLabelRegister.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabelRegister.Location = new global::System.Drawing.Point(3, 0);
            this.linkLabelRegister.Name = "linkLabelRegister";
            this.linkLabelRegister.Size = new global::System.Drawing.Size(204, 26);
            this.linkLabelRegister.TabIndex = 0;
            this.linkLabelRegister.TabStop = true;
            this.linkLabelRegister.Text = "免费注册";
            this.linkLabelRegister.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.linkLabelRegister.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRegister_LinkClicked);
            // 
            // linkLabelForgetPwd
            // 
            this.linkLabelForgetPwd.AutoSize = true;
            this.linkLabelForgetPwd.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.linkLabelForgetPwd.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabelForgetPwd.Location = new global::System.Drawing.Point(213, 0);
            this.linkLabelForgetPwd.Name = "linkLabelForgetPwd";
            this.linkLabelForgetPwd.Size = new global::System.Drawing.Size(204, 26);
            this.linkLabelForgetPwd.TabIndex = 1;
            this.linkLabelForgetPwd.TabStop = true;
            this.linkLabelForgetPwd.Text = "忘记密码";
            this.linkLabelForgetPwd.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.linkLabelForgetPwd.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelForgetPwd_LinkClicked);
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelPassword.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelPassword.Location = new global::System.Drawing.Point(30, 98);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new global::System.Drawing.Size(47, 20);
            this.labelPassword.TabIndex = 2;
            this.labelPassword.Text = "密  码";
            this.labelPassword.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPassword
            // 
            this.txtPassword.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.txtPassword.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPassword.Location = new global::System.Drawing.Point(30, 125);
            this.txtPassword.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtPassword.MinimumSize = new global::System.Drawing.Size(1, 16);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Padding = new global::System.Windows.Forms.Padding(6);
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.ShowText = false;
            this.txtPassword.Size = new global::System.Drawing.Size(420, 38);
            this.txtPassword.Style = global::Sunny.UI.UIStyle.Custom;
            this.txtPassword.TabIndex = 3;
            this.txtPassword.TextAlignment = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtPassword.Watermark = "";
            // 
            // labelPhone
            // 
            this.labelPhone.AutoSize = true;
            this.labelPhone.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelPhone.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelPhone.Location = new global::System.Drawing.Point(30, 23);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Size = new global::System.Drawing.Size(105, 20);
            this.labelPhone.TabIndex = 0;
            this.labelPhone.Text = "用户名/手机号";
            this.labelPhone.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPhone
            // 
            this.txtPhone.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.txtPhone.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtPhone.Location = new global::System.Drawing.Point(30, 50);
            this.txtPhone.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtPhone.MinimumSize = new global::System.Drawing.Size(1, 16);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Padding = new global::System.Windows.Forms.Padding(6);
            this.txtPhone.ShowText = false;
            this.txtPhone.Size = new global::System.Drawing.Size(420, 38);
            this.txtPhone.Style = global::Sunny.UI.UIStyle.Custom;
            this.txtPhone.TabIndex = 1;
            this.txtPhone.TextAlignment = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtPhone.Watermark = "";
            // 
            // panelCustomModel
            // 
            this.panelCustomModel.Controls.Add(this.txtAPIUrl);
            this.panelCustomModel.Controls.Add(this.labelAPIUrl);
            this.panelCustomModel.Controls.Add(this.txtAPIKey);
            this.panelCustomModel.Controls.Add(this.labelAPIKey);
            this.panelCustomModel.Controls.Add(this.txtModelID);
            this.panelCustomModel.Controls.Add(this.labelModelID);
            this.panelCustomModel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.panelCustomModel.Location = new global::System.Drawing.Point(0, 80);
            this.panelCustomModel.Name = "panelCustomModel";
            this.panelCustomModel.Size = new global::System.Drawing.Size(480, 210);
            this.panelCustomModel.TabIndex = 2;
            this.panelCustomModel.Visible = false;
            // 
            // txtAPIUrl
            // 
            this.txtAPIUrl.DataSource = null;
            this.txtAPIUrl.FillColor = global::System.Drawing.Color.White;
            this.txtAPIUrl.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtAPIUrl.ItemHoverColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(200)))), ((int)(((byte)(255)))));
            this.txtAPIUrl.Items.AddRange(new object[] {
            "DeepSeek",
            "阿里百炼",
            "智谱",
            "内网Ollama"});
            this.txtAPIUrl.ItemSelectForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.txtAPIUrl.Location = new global::System.Drawing.Point(30, 204);
            this.txtAPIUrl.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtAPIUrl.MinimumSize = new global::System.Drawing.Size(1, 16);
            this.txtAPIUrl.Name = "txtAPIUrl";
            this.txtAPIUrl.Padding = new global::System.Windows.Forms.Padding(0, 0, 30, 2);
            this.txtAPIUrl.ShowText = false;
            this.txtAPIUrl.Size = new global::System.Drawing.Size(420, 38);
            this.txtAPIUrl.Style = global::Sunny.UI.UIStyle.Custom;
            this.txtAPIUrl.SymbolSize = 24;
            this.txtAPIUrl.TabIndex = 5;
            this.txtAPIUrl.TextAlignment = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtAPIUrl.Watermark = "";
            // 
            // labelAPIUrl
            // 
            this.labelAPIUrl.AutoSize = true;
            this.labelAPIUrl.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelAPIUrl.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelAPIUrl.Location = new global::System.Drawing.Point(30, 176);
            this.labelAPIUrl.Name = "labelAPIUrl";
            this.labelAPIUrl.Size = new global::System.Drawing.Size(88, 20);
            this.labelAPIUrl.TabIndex = 4;
            this.labelAPIUrl.Text = "API Url地址";
            this.labelAPIUrl.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtAPIKey
            // 
            this.txtAPIKey.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.txtAPIKey.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtAPIKey.Location = new global::System.Drawing.Point(30, 126);
            this.txtAPIKey.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtAPIKey.MinimumSize = new global::System.Drawing.Size(1, 16);
            this.txtAPIKey.Name = "txtAPIKey";
            this.txtAPIKey.Padding = new global::System.Windows.Forms.Padding(6);
            this.txtAPIKey.PasswordChar = '*';
            this.txtAPIKey.ShowText = false;
            this.txtAPIKey.Size = new global::System.Drawing.Size(420, 38);
            this.txtAPIKey.Style = global::Sunny.UI.UIStyle.Custom;
            this.txtAPIKey.TabIndex = 3;
            this.txtAPIKey.TextAlignment = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtAPIKey.Watermark = "";
            // 
            // labelAPIKey
            // 
            this.labelAPIKey.AutoSize = true;
            this.labelAPIKey.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelAPIKey.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelAPIKey.Location = new global::System.Drawing.Point(30, 98);
            this.labelAPIKey.Name = "labelAPIKey";
            this.labelAPIKey.Size = new global::System.Drawing.Size(64, 20);
            this.labelAPIKey.TabIndex = 2;
            this.labelAPIKey.Text = "API Key";
            this.labelAPIKey.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtModelID
            // 
            this.txtModelID.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.txtModelID.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtModelID.Location = new global::System.Drawing.Point(30, 48);
            this.txtModelID.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtModelID.MinimumSize = new global::System.Drawing.Size(1, 16);
            this.txtModelID.Name = "txtModelID";
            this.txtModelID.Padding = new global::System.Windows.Forms.Padding(6);
            this.txtModelID.ShowText = false;
            this.txtModelID.Size = new global::System.Drawing.Size(420, 38);
            this.txtModelID.Style = global::Sunny.UI.UIStyle.Custom;
            this.txtModelID.TabIndex = 1;
            this.txtModelID.TextAlignment = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.txtModelID.Watermark = "";
            // 
            // labelModelID
            // 
            this.labelModelID.AutoSize = true;
            this.labelModelID.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelModelID.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.labelModelID.Location = new global::System.Drawing.Point(30, 20);
            this.labelModelID.Name = "labelModelID";
            this.labelModelID.Size = new global::System.Drawing.Size(62, 20);
            this.labelModelID.TabIndex = 0;
            this.labelModelID.Text = "模 型 ID";
            this.labelModelID.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelBtns
            // 
            this.panelBtns.BackColor = global::System.Drawing.Color.Transparent;
            this.panelBtns.Controls.Add(this.btnTest);
            this.panelBtns.Controls.Add(this.btnCancel);
            this.panelBtns.Controls.Add(this.btnOK);
            this.panelBtns.Dock = global::System.Windows.Forms.DockStyle.Bottom;
            this.panelBtns.Location = new global::System.Drawing.Point(0, 290);
            this.panelBtns.Name = "panelBtns";
            this.panelBtns.Padding = new global::System.Windows.Forms.Padding(0, 12, 0, 14);
            this.panelBtns.Size = new global::System.Drawing.Size(480, 65);
            this.panelBtns.TabIndex = 3;
            // 
            // btnTest
            // 
            this.btnTest.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.btnTest.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnTest.Location = new global::System.Drawing.Point(30, 12);
            this.btnTest.MinimumSize = new global::System.Drawing.Size(1, 1);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new global::System.Drawing.Size(110, 36);
            this.btnTest.Style = global::Sunny.UI.UIStyle.Custom;
            this.btnTest.TabIndex = 2;
            this.btnTest.Text = "连接测试";
            this.btnTest.TipsFont = new global::System.Drawing.Font("宋体", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnTest.Click += new global::System.EventHandler(this.btnTest_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCancel.Location = new global::System.Drawing.Point(340, 12);
            this.btnCancel.MinimumSize = new global::System.Drawing.Size(1, 1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new global::System.Drawing.Size(110, 36);
            this.btnCancel.Style = global::Sunny.UI.UIStyle.Custom;
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取 消";
            this.btnCancel.TipsFont = new global::System.Drawing.Font("宋体", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCancel.Click += new global::System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.btnOK.Font = new global::System.Drawing.Font("微软雅黑", 11F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOK.Location = new global::System.Drawing.Point(190, 12);
            this.btnOK.MinimumSize = new global::System.Drawing.Size(1, 1);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new global::System.Drawing.Size(110, 36);
            this.btnOK.Style = global::Sunny.UI.UIStyle.Custom;
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确 定";
            this.btnOK.TipsFont = new global::System.Drawing.Font("宋体", 9F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOK.Click += new global::System.EventHandler(this.btnOK_Click);
            // 
            // DlgUnifiedLogin
            // 
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new global::System.Drawing.Size(480, 355);
            this.Controls.Add(this.panelAccountLogin);
            this.Controls.Add(this.panelCustomModel);
            this.Controls.Add(this.panelBtns);
            this.Controls.Add(this.panelCheckBoxes);
            this.EscClose = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgUnifiedLogin";
            this.Padding = new global::System.Windows.Forms.Padding(0, 30, 0, 0);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Style = global::Sunny.UI.UIStyle.Custom;
            this.StyleCustomMode = true;
            this.Text = "选择登录使用账号或免登录使用自定义模型";
            this.ZoomScaleRect = new global::System.Drawing.Rectangle(22, 22, 520, 380);
            this.Load += new global::System.EventHandler(this.DlgUnifiedLogin_Load);
            this.panelCheckBoxes.ResumeLayout(false);
            this.panelAccountLogin.ResumeLayout(false);
            this.panelAccountLogin.PerformLayout();
            this.uiTableLayoutPanelLinks.ResumeLayout(false);
            this.uiTableLayoutPanelLinks.PerformLayout();
            this.panelCustomModel.ResumeLayout(false);
            this.panelCustomModel.PerformLayout();
            this.panelBtns.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private global::System.Windows.Forms.FlowLayoutPanel panelCheckBoxes;
        private global::Sunny.UI.UICheckBox cbxAccountLogin;
        private global::Sunny.UI.UICheckBox cbxCustomModel;
        private global::System.Windows.Forms.Panel panelAccountLogin;
        private global::System.Windows.Forms.Label labelPhone;
        private global::Sunny.UI.UITextBox txtPhone;
        private global::System.Windows.Forms.Label labelPassword;
        private global::Sunny.UI.UITextBox txtPassword;
        private global::System.Windows.Forms.TableLayoutPanel uiTableLayoutPanelLinks;
        private global::System.Windows.Forms.LinkLabel linkLabelRegister;
        private global::System.Windows.Forms.LinkLabel linkLabelForgetPwd;
        private global::System.Windows.Forms.Panel panelCustomModel;
        private global::System.Windows.Forms.Label labelModelID;
        private global::Sunny.UI.UITextBox txtModelID;
        private global::System.Windows.Forms.Label labelAPIKey;
        private global::Sunny.UI.UITextBox txtAPIKey;
        private global::System.Windows.Forms.Label labelAPIUrl;
        private global::Sunny.UI.UIComboBox txtAPIUrl;
        private global::System.Windows.Forms.Panel panelBtns;
        public global::Sunny.UI.UIButton btnTest;
        public global::Sunny.UI.UIButton btnOK;
        public global::Sunny.UI.UIButton btnCancel;
    }
}
