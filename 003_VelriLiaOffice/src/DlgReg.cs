/*
 * A registration dialog that collects a user name, mobile number, password, password confirmation
 * and agreement consent. Each field's change handler re-runs its validator and colors the control
 * green or red. The OK button carries DialogResult.OK, and its click handler cancels the close
 * unless all five checks pass. Cancel closes through its own DialogResult. The link label opens
 * the agreement page in a browser.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625
#pragma warning disable CS8632
#pragma warning disable CS8602

using System;
using System.Windows.Forms;
using Sunny.UI;

namespace VelriLia.Office;

public class DlgReg : UIForm
{
    private System.ComponentModel.IContainer components;

    private UITableLayoutPanel uiTableLayoutPanel1;

    private UILabel uiLabel1;

    private UILabel uiLabel2;

    private UILabel uiLabel3;

    private UILabel uiLabel4;

    private UITextBox txtPassword1;

    private UITextBox txtPassword;

    private UITextBox txtMobile;

    private UITextBox txtUserName;

    private UILinkLabel uiLinkLabel1;

    private UICheckBox uiCheckBox1;

    private UITableLayoutPanel uiTableLayoutPanel2;

    private UIButton btnCancel;

    private UIButton btnOK;
    public DlgReg()
    {
        InitializeComponent();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
    }

    private void uiLinkLabel1_Click(object sender, EventArgs e)
    {
        string url = "https://www.agreement-site.example/contents/10/1080.html";
        try
        {
            // Tries Chrome first; if that throws, tries the Edge protocol, then hands the URL to
            // the shell as the last attempt, which has no catch of its own.
            System.Diagnostics.Process.Start("chrome.exe", url);
        }
        catch
        {
            try { System.Diagnostics.Process.Start("microsoft-edge:", url); }
            catch { System.Diagnostics.Process.Start(url); }
        }
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        // The button's DialogResult is OK, so an invalid form resets it to None and stays open.
        if (!IsValidUserName(txtUserName.Text) || !IsValidChinaPhoneNumber(txtMobile.Text) || !IsValidPassword(txtPassword.Text) || !txtPassword1.Text.Equals(txtPassword.Text) || !uiCheckBox1.Checked)
        {
            DialogResult = DialogResult.None;
        }
    }

    private bool IsValidUserName(string userName)
    {
        // Whitespace-only input fails, and the length cap counts UTF-16 characters, so "  " fails
        // and a 40-character name passes.
        return !string.IsNullOrWhiteSpace(userName) && userName.Length <= 40;
    }

    public static bool IsValidChinaPhoneNumber(string number)
    {
        // Needs exactly eleven digits: a leading 1, then 3-9, then nine more. "13812345678"
        // passes, "12812345678" fails on the second digit, and a ten-digit number fails.
        string pattern = @"^1[3-9]\d{9}$";
        return System.Text.RegularExpressions.Regex.IsMatch(number, pattern);
    }
    private bool IsValidPassword(string password)
    {
        // The lookaheads demand at least one ASCII letter and one digit, and only letters and
        // digits are allowed, eight or more. "abc12345" passes, while "abcdefgh" and "abc_1234"
        // fail.
        string pattern = "^(?=.*[A-Za-z])(?=.*\\d)[A-Za-z\\d]{8,}$";
        return System.Text.RegularExpressions.Regex.IsMatch(password, pattern);
    }

    private void txtMobile_TextChanged(object sender, EventArgs e)
    {
        bool valid = IsValidChinaPhoneNumber(txtMobile.Text);
        if (valid)
        {
            txtMobile.Style = UIStyle.Green;
        }
        else
        {
            if (!valid)
            {
                txtMobile.Style = UIStyle.Red;
            }

        }
    }

    private void txtUserName_TextChanged(object sender, EventArgs e)
    {
        bool valid = IsValidUserName(txtUserName.Text);
        if (valid)
        {
            txtUserName.Style = UIStyle.Green;
        }
        else
        {
            if (!valid)
            {
                txtUserName.Style = UIStyle.Red;
            }

        }
    }

    private void txtPassword_TextChanged(object sender, EventArgs e)
    {
        bool valid = IsValidPassword(txtPassword.Text);
        if (valid)
        {
            txtPassword.Style = UIStyle.Green;
        }
        else
        {
            if (!valid)
            {
                txtPassword.Style = UIStyle.Red;
            }

        }
        // Re-checks the confirmation box, so editing the first password also recolors a
        // confirmation that now differs.
        txtPassword1_TextChanged(sender, e);
    }

    private void txtPassword1_TextChanged(object sender, EventArgs e)
    {
        // Ordinal, case-sensitive comparison, run when either password box changes.
        bool valid = txtPassword1.Text.Equals(txtPassword.Text);
        if (valid)
        {
            txtPassword1.Style = UIStyle.Green;
        }
        else
        {
            if (!valid)
            {
                txtPassword1.Style = UIStyle.Red;
            }

        }
    }

    private void uiCheckBox1_CheckedChanged(object sender, EventArgs e)
    {
        // Green only when consent is given, matching the Checked requirement in btnOK_Click.
        if (uiCheckBox1.Checked)
        {
            uiCheckBox1.Style = UIStyle.Green;
        }
        else
        {
            uiCheckBox1.Style = UIStyle.Red;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// All four text boxes and the checkbox start with the red style, so a fresh form shows every
    /// field as invalid until the user edits it.
    /// </summary>
    private void InitializeComponent()
    {
        uiTableLayoutPanel1 = new UITableLayoutPanel();
        uiLabel1 = new UILabel();
        uiLabel2 = new UILabel();
        uiLabel3 = new UILabel();
        uiLabel4 = new UILabel();
        txtUserName = new UITextBox();
        txtMobile = new UITextBox();
        txtPassword = new UITextBox();
        txtPassword1 = new UITextBox();
        uiLinkLabel1 = new UILinkLabel();
        uiCheckBox1 = new UICheckBox();
        uiTableLayoutPanel2 = new UITableLayoutPanel();
        btnOK = new UIButton();
        btnCancel = new UIButton();
        uiTableLayoutPanel1.SuspendLayout();
        uiTableLayoutPanel2.SuspendLayout();
        SuspendLayout();
        uiTableLayoutPanel1.ColumnCount = 2;
        uiTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 38.24786f));
        uiTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 61.75214f));
        uiTableLayoutPanel1.Controls.Add(txtPassword1, 1, 3);
        uiTableLayoutPanel1.Controls.Add(txtPassword, 1, 2);
        uiTableLayoutPanel1.Controls.Add(txtMobile, 1, 1);
        uiTableLayoutPanel1.Controls.Add(uiLabel1, 0, 0);
        uiTableLayoutPanel1.Controls.Add(uiLabel2, 0, 1);
        uiTableLayoutPanel1.Controls.Add(uiLabel3, 0, 2);
        uiTableLayoutPanel1.Controls.Add(uiLabel4, 0, 3);
        uiTableLayoutPanel1.Controls.Add(txtUserName, 1, 0);
        uiTableLayoutPanel1.Controls.Add(uiLinkLabel1, 0, 4);
        uiTableLayoutPanel1.Controls.Add(uiCheckBox1, 1, 4);
        uiTableLayoutPanel1.Controls.Add(uiTableLayoutPanel2, 1, 5);
        uiTableLayoutPanel1.Dock = DockStyle.Fill;
        uiTableLayoutPanel1.Location = new System.Drawing.Point(0, 35);
        uiTableLayoutPanel1.Margin = new Padding(0);
        uiTableLayoutPanel1.Name = "uiTableLayoutPanel1";
        uiTableLayoutPanel1.Padding = new Padding(20, 10, 20, 10);
        uiTableLayoutPanel1.RowCount = 6;
        uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667f));
        uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667f));
        uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667f));
        uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667f));
        uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667f));
        uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667f));
        uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));
        uiTableLayoutPanel1.Size = new System.Drawing.Size(508, 350);
        uiTableLayoutPanel1.TabIndex = 0;
        uiTableLayoutPanel1.TagString = null;
        uiLabel1.AutoSize = true;
        uiLabel1.Dock = DockStyle.Fill;
        uiLabel1.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        uiLabel1.Location = new System.Drawing.Point(23, 10);
        uiLabel1.Name = "uiLabel1";
        uiLabel1.Size = new System.Drawing.Size(173, 55);
        uiLabel1.TabIndex = 1;
        uiLabel1.Text = "用户名:";
        uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        uiLabel2.AutoSize = true;
        uiLabel2.Dock = DockStyle.Fill;
        uiLabel2.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        uiLabel2.Location = new System.Drawing.Point(23, 65);
        uiLabel2.Name = "uiLabel2";
        uiLabel2.Size = new System.Drawing.Size(173, 55);
        uiLabel2.TabIndex = 2;
        uiLabel2.Text = "手机号:";
        uiLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        uiLabel3.AutoSize = true;
        uiLabel3.Dock = DockStyle.Fill;
        uiLabel3.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        uiLabel3.Location = new System.Drawing.Point(23, 120);
        uiLabel3.Name = "uiLabel3";
        uiLabel3.Size = new System.Drawing.Size(173, 55);
        uiLabel3.TabIndex = 3;
        uiLabel3.Text = "密码:";
        uiLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        uiLabel4.AutoSize = true;
        uiLabel4.Dock = DockStyle.Fill;
        uiLabel4.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        uiLabel4.Location = new System.Drawing.Point(23, 175);
        uiLabel4.Name = "uiLabel4";
        uiLabel4.Size = new System.Drawing.Size(173, 55);
        uiLabel4.TabIndex = 4;
        uiLabel4.Text = "确认密码:";
        uiLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        txtUserName.AutoSize = true;
        txtUserName.ButtonFillColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtUserName.ButtonFillHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtUserName.ButtonFillPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtUserName.ButtonRectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtUserName.ButtonRectHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtUserName.ButtonRectPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtUserName.Cursor = System.Windows.Forms.Cursors.IBeam;
        txtUserName.Dock = DockStyle.Fill;
        txtUserName.FillColor2 = System.Drawing.Color.FromArgb(253, 243, 243);
        txtUserName.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        txtUserName.Location = new System.Drawing.Point(207, 18);
        txtUserName.Margin = new Padding(8, 8, 8, 10);
        txtUserName.MinimumSize = new System.Drawing.Size(1, 16);
        txtUserName.Name = "txtUserName";
        txtUserName.Padding = new Padding(5);
        txtUserName.RectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtUserName.ScrollBarColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtUserName.ShowText = false;
        txtUserName.Size = new System.Drawing.Size(273, 37);
        txtUserName.Style = UIStyle.Red;
        txtUserName.StyleCustomMode = true;
        txtUserName.TabIndex = 1;
        txtUserName.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        txtUserName.Watermark = "";
        txtUserName.TextChanged += new System.EventHandler(txtUserName_TextChanged);
        txtMobile.AutoSize = true;
        txtMobile.ButtonFillColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtMobile.ButtonFillHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtMobile.ButtonFillPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtMobile.ButtonRectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtMobile.ButtonRectHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtMobile.ButtonRectPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtMobile.Cursor = System.Windows.Forms.Cursors.IBeam;
        txtMobile.Dock = DockStyle.Fill;
        txtMobile.FillColor2 = System.Drawing.Color.FromArgb(253, 243, 243);
        txtMobile.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        txtMobile.Location = new System.Drawing.Point(207, 73);
        txtMobile.Margin = new Padding(8, 8, 8, 10);
        txtMobile.MinimumSize = new System.Drawing.Size(1, 16);
        txtMobile.Name = "txtMobile";
        txtMobile.Padding = new Padding(5);
        txtMobile.RectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtMobile.ScrollBarColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtMobile.ShowText = false;
        txtMobile.Size = new System.Drawing.Size(273, 37);
        txtMobile.Style = UIStyle.Red;
        txtMobile.StyleCustomMode = true;
        txtMobile.TabIndex = 2;
        txtMobile.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        txtMobile.Watermark = "";
        txtMobile.TextChanged += new System.EventHandler(txtMobile_TextChanged);
        txtPassword.AutoSize = true;
        txtPassword.ButtonFillColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword.ButtonFillHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtPassword.ButtonFillPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtPassword.ButtonRectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword.ButtonRectHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtPassword.ButtonRectPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtPassword.Cursor = System.Windows.Forms.Cursors.IBeam;
        txtPassword.Dock = DockStyle.Fill;
        txtPassword.FillColor2 = System.Drawing.Color.FromArgb(253, 243, 243);
        txtPassword.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        txtPassword.Location = new System.Drawing.Point(207, 128);
        txtPassword.Margin = new Padding(8, 8, 8, 10);
        txtPassword.MinimumSize = new System.Drawing.Size(1, 16);
        txtPassword.Name = "txtPassword";
        txtPassword.Padding = new Padding(5);
        txtPassword.PasswordChar = '*';
        txtPassword.RectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword.ScrollBarColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword.ShowText = false;
        txtPassword.Size = new System.Drawing.Size(273, 37);
        txtPassword.Style = UIStyle.Red;
        txtPassword.StyleCustomMode = true;
        txtPassword.TabIndex = 3;
        txtPassword.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        txtPassword.Watermark = "";
        txtPassword.TextChanged += new System.EventHandler(txtPassword_TextChanged);
        txtPassword1.AutoSize = true;
        txtPassword1.ButtonFillColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword1.ButtonFillHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtPassword1.ButtonFillPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtPassword1.ButtonRectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword1.ButtonRectHoverColor = System.Drawing.Color.FromArgb(235, 115, 115);
        txtPassword1.ButtonRectPressColor = System.Drawing.Color.FromArgb(184, 64, 64);
        txtPassword1.Cursor = System.Windows.Forms.Cursors.IBeam;
        txtPassword1.Dock = DockStyle.Fill;
        txtPassword1.FillColor2 = System.Drawing.Color.FromArgb(253, 243, 243);
        txtPassword1.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        txtPassword1.Location = new System.Drawing.Point(207, 183);
        txtPassword1.Margin = new Padding(8, 8, 8, 10);
        txtPassword1.MinimumSize = new System.Drawing.Size(1, 16);
        txtPassword1.Name = "txtPassword1";
        txtPassword1.Padding = new Padding(5);
        txtPassword1.PasswordChar = '*';
        txtPassword1.RectColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword1.ScrollBarColor = System.Drawing.Color.FromArgb(230, 80, 80);
        txtPassword1.ShowText = false;
        txtPassword1.Size = new System.Drawing.Size(273, 37);
        txtPassword1.Style = UIStyle.Red;
        txtPassword1.StyleCustomMode = true;
        txtPassword1.TabIndex = 4;
        txtPassword1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
        txtPassword1.Watermark = "";
        txtPassword1.TextChanged += new System.EventHandler(txtPassword1_TextChanged);
        uiLinkLabel1.ActiveLinkColor = System.Drawing.Color.FromArgb(220, 155, 40);
        uiLinkLabel1.AutoSize = true;
        uiLinkLabel1.Dock = DockStyle.Fill;
        uiLinkLabel1.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        uiLinkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
        uiLinkLabel1.Location = new System.Drawing.Point(23, 230);
        uiLinkLabel1.Name = "uiLinkLabel1";
        uiLinkLabel1.Size = new System.Drawing.Size(173, 55);
        uiLinkLabel1.TabIndex = 10;
        uiLinkLabel1.TabStop = true;
        uiLinkLabel1.Text = "《用户协议》";
        uiLinkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        uiLinkLabel1.VisitedLinkColor = System.Drawing.Color.FromArgb(230, 80, 80);
        uiLinkLabel1.Click += new System.EventHandler(uiLinkLabel1_Click);
        uiCheckBox1.CheckBoxColor = System.Drawing.Color.FromArgb(230, 80, 80);
        uiCheckBox1.Cursor = System.Windows.Forms.Cursors.Hand;
        uiCheckBox1.Dock = DockStyle.Fill;
        uiCheckBox1.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        uiCheckBox1.Location = new System.Drawing.Point(202, 233);
        uiCheckBox1.MinimumSize = new System.Drawing.Size(1, 1);
        uiCheckBox1.Name = "uiCheckBox1";
        uiCheckBox1.Size = new System.Drawing.Size(283, 49);
        uiCheckBox1.Style = UIStyle.Red;
        uiCheckBox1.StyleCustomMode = true;
        uiCheckBox1.TabIndex = 5;
        uiCheckBox1.Text = "同意";
        uiCheckBox1.CheckedChanged += new System.EventHandler(uiCheckBox1_CheckedChanged);
        uiTableLayoutPanel2.ColumnCount = 2;
        uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
        uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
        uiTableLayoutPanel2.Controls.Add(btnCancel, 1, 0);
        uiTableLayoutPanel2.Controls.Add(btnOK, 0, 0);
        uiTableLayoutPanel2.Dock = DockStyle.Fill;
        uiTableLayoutPanel2.Location = new System.Drawing.Point(202, 288);
        uiTableLayoutPanel2.Name = "uiTableLayoutPanel2";
        uiTableLayoutPanel2.RowCount = 1;
        uiTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
        uiTableLayoutPanel2.Size = new System.Drawing.Size(283, 49);
        uiTableLayoutPanel2.TabIndex = 12;
        uiTableLayoutPanel2.TagString = null;
        btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
        btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        btnOK.Dock = DockStyle.Fill;
        btnOK.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        btnOK.Location = new System.Drawing.Point(5, 5);
        btnOK.Margin = new Padding(5);
        btnOK.MinimumSize = new System.Drawing.Size(1, 1);
        btnOK.Name = "btnOK";
        btnOK.Size = new System.Drawing.Size(131, 39);
        btnOK.Style = UIStyle.Custom;
        btnOK.TabIndex = 6;
        btnOK.Text = "确定";
        btnOK.TipsFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        btnOK.Click += new System.EventHandler(btnOK_Click);
        btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
        btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnCancel.Dock = DockStyle.Fill;
        btnCancel.Font = new System.Drawing.Font("微软雅黑", 11f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        btnCancel.Location = new System.Drawing.Point(146, 5);
        btnCancel.Margin = new Padding(5);
        btnCancel.MinimumSize = new System.Drawing.Size(1, 1);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new System.Drawing.Size(132, 39);
        btnCancel.Style = UIStyle.Custom;
        btnCancel.TabIndex = 1;
        btnCancel.Text = "取消";
        btnCancel.TipsFont = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        btnCancel.Click += new System.EventHandler(btnCancel_Click);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.ClientSize = new System.Drawing.Size(508, 385);
        this.Controls.Add(uiTableLayoutPanel1);
        this.Font = new System.Drawing.Font("微软雅黑", 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)134);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "DlgReg";
        this.ShowIcon = false;
        this.Text = "注册";
        this.ZoomScaleRect = new System.Drawing.Rectangle(22, 22, 800, 450);
        uiTableLayoutPanel1.ResumeLayout(false);
        uiTableLayoutPanel1.PerformLayout();
        uiTableLayoutPanel2.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
