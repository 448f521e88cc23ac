/*
 * A WinForms control for editing a style library of five entries: four numbered levels and one
 * body-text style. The constructor puts one UcStyle editor for each style into five equal columns.
 * Each level editor takes its display name from the list-template level whose Level matches that
 * style's level. On save, the control copies font, paragraph, regex and numbering values from the
 * editors back into the same StyleLib object. It then serializes the object to JSON, encrypts it
 * with Zip.DESEncrypt and writes it to a file under the root path's "Res" folder named by LibId.
 * Finally it closes the hosting form if one was assigned.
 */
using Newtonsoft.Json;
using VelriLia.Common;
using VelriLia.Common.Utils;
using Office.Common;
using Sunny.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VelriLia.Office.UI
{
    public class UCStyleLib : UIUserControl
    {
        private StyleLib styleLib;
        /// <summary>
        /// ucLevel1 to ucLevel4 edit Styles[0] to Styles[3] and ListTemplate.Levels[0] to
        /// Levels[3]. ucText edits Styles[4], which has no list-template level. All five stay null
        /// when the constructor returns early.
        /// </summary>
        private UcStyle ucLevel1;
        private UcStyle ucLevel2;
        private UcStyle ucLevel3;
        private UcStyle ucLevel4;
        private UcStyle ucText;
        private UIForm parentForm;
        private IContainer components;
        private UITableLayoutPanel uiTableLayoutPanel1;
        private UITableLayoutPanel pStyle;
        private TableLayoutPanel tableLayoutPanel1;
        private UIButton btnOK;
        private UIButton btnCancel;
        private UIPanel pText;
        private UIPanel pLevel4;
        private UIPanel pLevel3;
        private UIPanel pLevel2;
        private UIPanel pLevel1;

        private StyleLib StyleLib
        {
            get => this.styleLib;
            set => this.styleLib = value;
        }

        /// <summary>
        /// Hides the inherited Control.ParentForm with its own field, so this holds only what the
        /// host assigns. The save handler closes this form when it is set.
        /// </summary>
        public new UIForm ParentForm
        {
            get => this.parentForm;
            set => this.parentForm = value;
        }

        public UCStyleLib(StyleLib lib)
        {
            this.InitializeComponent();
            this.StyleLib = lib;
            // With any style count other than five, only the designer layout is built: the panels
            // stay empty and the editor fields stay null.
            if (lib.Styles.Count != 5)
                return;
            // Finds the first template level whose Level equals this style's WordStyles.Level. For
            // example, a style at level 2 gets the DisplayName of the template entry with Level 2.
            this.ucLevel1 = new UcStyle(lib.Styles[0], lib.Styles[0].WordStyles.Level, lib.ListTemplate.Levels.Where<ListTemplateLevelInfo>(l => l.Level == lib.Styles[0].WordStyles.Level).FirstOrDefault<ListTemplateLevelInfo>().DisplayName);
            this.ucLevel1.Dock = DockStyle.Fill;
            this.pLevel1.Controls.Add(this.ucLevel1);
            this.ucLevel2 = new UcStyle(lib.Styles[1], lib.Styles[1].WordStyles.Level, lib.ListTemplate.Levels.Where<ListTemplateLevelInfo>(l => l.Level == lib.Styles[1].WordStyles.Level).FirstOrDefault<ListTemplateLevelInfo>().DisplayName);
            this.ucLevel2.Dock = DockStyle.Fill;
            this.pLevel2.Controls.Add(this.ucLevel2);
            this.ucLevel3 = new UcStyle(lib.Styles[2], lib.Styles[2].WordStyles.Level, lib.ListTemplate.Levels.Where<ListTemplateLevelInfo>(l => l.Level == lib.Styles[2].WordStyles.Level).FirstOrDefault<ListTemplateLevelInfo>().DisplayName);
            this.ucLevel3.Dock = DockStyle.Fill;
            this.pLevel3.Controls.Add(this.ucLevel3);
            this.ucLevel4 = new UcStyle(lib.Styles[3], lib.Styles[3].WordStyles.Level, lib.ListTemplate.Levels.Where<ListTemplateLevelInfo>(l => l.Level == lib.Styles[3].WordStyles.Level).FirstOrDefault<ListTemplateLevelInfo>().DisplayName);
            this.ucLevel4.Dock = DockStyle.Fill;
            this.pLevel4.Controls.Add(this.ucLevel4);
            // The body-text editor is given an empty display name, since it has no list-template
            // level to name it.
            this.ucText = new UcStyle(lib.Styles[4], lib.Styles[4].WordStyles.Level, "");
            this.ucText.Dock = DockStyle.Fill;
            this.pText.Controls.Add(this.ucText);
        }

        /// <summary>
        /// Writes back by position: editor N goes to Styles[N-1] and, for the four levels, to
        /// ListTemplate.Levels[N-1]. This matches the constructor's lookup by Level value only when
        /// the template levels are stored in level order.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.StyleLib.Styles[0].WordStyles.Font.Name = this.ucLevel1.FontName;
            this.StyleLib.Styles[1].WordStyles.Font.Name = this.ucLevel2.FontName;
            this.StyleLib.Styles[2].WordStyles.Font.Name = this.ucLevel3.FontName;
            this.StyleLib.Styles[3].WordStyles.Font.Name = this.ucLevel4.FontName;
            this.StyleLib.Styles[4].WordStyles.Font.Name = this.ucText.FontName;
            this.StyleLib.Styles[0].WordStyles.Font.Size = this.ucLevel1.FontSize;
            this.StyleLib.Styles[1].WordStyles.Font.Size = this.ucLevel2.FontSize;
            this.StyleLib.Styles[2].WordStyles.Font.Size = this.ucLevel3.FontSize;
            this.StyleLib.Styles[3].WordStyles.Font.Size = this.ucLevel4.FontSize;
            this.StyleLib.Styles[4].WordStyles.Font.Size = this.ucText.FontSize;
            this.StyleLib.Styles[0].WordStyles.Font.Bold = this.ucLevel1.Bold;
            this.StyleLib.Styles[1].WordStyles.Font.Bold = this.ucLevel2.Bold;
            this.StyleLib.Styles[2].WordStyles.Font.Bold = this.ucLevel3.Bold;
            this.StyleLib.Styles[3].WordStyles.Font.Bold = this.ucLevel4.Bold;
            this.StyleLib.Styles[4].WordStyles.Font.Bold = this.ucText.Bold;
            this.StyleLib.Styles[0].WordStyles.ParagraphFormat.LineSpacing = this.ucLevel1.LineSpacing;
            this.StyleLib.Styles[1].WordStyles.ParagraphFormat.LineSpacing = this.ucLevel2.LineSpacing;
            this.StyleLib.Styles[2].WordStyles.ParagraphFormat.LineSpacing = this.ucLevel3.LineSpacing;
            this.StyleLib.Styles[3].WordStyles.ParagraphFormat.LineSpacing = this.ucLevel4.LineSpacing;
            this.StyleLib.Styles[4].WordStyles.ParagraphFormat.LineSpacing = this.ucText.LineSpacing;
            this.StyleLib.Styles[0].WordStyles.ParagraphFormat.FirstLineIndent = this.ucLevel1.FirstLineIndent;
            this.StyleLib.Styles[1].WordStyles.ParagraphFormat.FirstLineIndent = this.ucLevel2.FirstLineIndent;
            this.StyleLib.Styles[2].WordStyles.ParagraphFormat.FirstLineIndent = this.ucLevel3.FirstLineIndent;
            this.StyleLib.Styles[3].WordStyles.ParagraphFormat.FirstLineIndent = this.ucLevel4.FirstLineIndent;
            this.StyleLib.Styles[4].WordStyles.ParagraphFormat.FirstLineIndent = this.ucText.FirstLineIndent;
            this.StyleLib.Styles[0].Regex = this.ucLevel1.Regex;
            this.StyleLib.Styles[1].Regex = this.ucLevel2.Regex;
            this.StyleLib.Styles[2].Regex = this.ucLevel3.Regex;
            this.StyleLib.Styles[3].Regex = this.ucLevel4.Regex;
            this.StyleLib.Styles[4].Regex = this.ucText.Regex;
            // GetFormat receives the one-based level number, 1 to 4, together with the format
            // chosen in that level's editor. The body-text editor contributes no number format.
            this.StyleLib.ListTemplate.Levels[0].NumberFormat = DisplayStyle.GetFormat(1, this.ucLevel1.NumberFormat);
            this.StyleLib.ListTemplate.Levels[1].NumberFormat = DisplayStyle.GetFormat(2, this.ucLevel2.NumberFormat);
            this.StyleLib.ListTemplate.Levels[2].NumberFormat = DisplayStyle.GetFormat(3, this.ucLevel3.NumberFormat);
            this.StyleLib.ListTemplate.Levels[3].NumberFormat = DisplayStyle.GetFormat(4, this.ucLevel4.NumberFormat);
            this.StyleLib.ListTemplate.Levels[0].NumberStyle = this.ucLevel1.NumberStyle;
            this.StyleLib.ListTemplate.Levels[1].NumberStyle = this.ucLevel2.NumberStyle;
            this.StyleLib.ListTemplate.Levels[2].NumberStyle = this.ucLevel3.NumberStyle;
            this.StyleLib.ListTemplate.Levels[3].NumberStyle = this.ucLevel4.NumberStyle;
            this.StyleLib.ListTemplate.Levels[0].DisplayName = this.ucLevel1.DisplayName;
            this.StyleLib.ListTemplate.Levels[1].DisplayName = this.ucLevel2.DisplayName;
            this.StyleLib.ListTemplate.Levels[2].DisplayName = this.ucLevel3.DisplayName;
            this.StyleLib.ListTemplate.Levels[3].DisplayName = this.ucLevel4.DisplayName;
            // Serializes the whole StyleLib, including any members this control does not edit. The
            // encrypted text, not the plain JSON, is what reaches the file.
            string json = JsonConvert.SerializeObject(this.StyleLib);
            string data = Zip.DESEncrypt(json, null);
            // The file name is the library's LibId inside the "Res" folder under the application
            // root path.
            string path = Path.Combine(Static.GetRootPath(), "Res", this.StyleLib.LibId ?? "");
            CommonUtils.TryDeleteFile(path);
            File.WriteAllText(path, data);
            // The message appears only after the write has completed. The form is closed only when
            // a host assigned ParentForm.
            MessageBox.Show("样式保存成功");
            if (this.ParentForm == null)
                return;
            this.ParentForm.Close();
        }

        /// <summary>
        /// InitializeComponent never assigns components, so here it stays null and only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// An outer table gives the five style panels a filling row and the buttons a fixed
        /// 40-pixel row docked right. Panels pLevel1 to pLevel4 and pText occupy columns 0 to 4,
        /// each 20% wide. Cancel is hidden, so Save, wired to btnOK_Click, is the only visible
        /// action.
        /// </summary>
        private void InitializeComponent()
        {
            this.uiTableLayoutPanel1 = new UITableLayoutPanel();
            this.pStyle = new UITableLayoutPanel();
            this.pText = new UIPanel();
            this.pLevel4 = new UIPanel();
            this.pLevel3 = new UIPanel();
            this.pLevel2 = new UIPanel();
            this.pLevel1 = new UIPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.btnOK = new UIButton();
            this.btnCancel = new UIButton();
            this.uiTableLayoutPanel1.SuspendLayout();
            this.pStyle.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            this.uiTableLayoutPanel1.ColumnCount = 1;
            this.uiTableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.uiTableLayoutPanel1.Controls.Add(this.pStyle, 0, 0);
            this.uiTableLayoutPanel1.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.uiTableLayoutPanel1.Dock = DockStyle.Fill;
            this.uiTableLayoutPanel1.Location = new Point(0, 0);
            this.uiTableLayoutPanel1.Name = "uiTableLayoutPanel1";
            this.uiTableLayoutPanel1.RowCount = 2;
            this.uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.uiTableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40f));
            this.uiTableLayoutPanel1.Size = new Size(1152, 516);
            this.uiTableLayoutPanel1.TabIndex = 0;
            this.uiTableLayoutPanel1.TagString = null;
            this.pStyle.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            this.pStyle.ColumnCount = 5;
            this.pStyle.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.pStyle.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.pStyle.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.pStyle.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.pStyle.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.pStyle.Controls.Add(this.pText, 4, 0);
            this.pStyle.Controls.Add(this.pLevel4, 3, 0);
            this.pStyle.Controls.Add(this.pLevel3, 2, 0);
            this.pStyle.Controls.Add(this.pLevel2, 1, 0);
            this.pStyle.Controls.Add(this.pLevel1, 0, 0);
            this.pStyle.Dock = DockStyle.Fill;
            this.pStyle.Location = new Point(3, 3);
            this.pStyle.Name = "pStyle";
            this.pStyle.RowCount = 1;
            this.pStyle.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.pStyle.Size = new Size(1146, 470);
            this.pStyle.TabIndex = 0;
            this.pStyle.TagString = null;
            this.pText.Dock = DockStyle.Fill;
            this.pText.Font = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.pText.Location = new Point(921, 6);
            this.pText.Margin = new Padding(4, 5, 4, 5);
            this.pText.MinimumSize = new Size(1, 1);
            this.pText.Name = "pText";
            this.pText.Size = new Size(220, 458);
            this.pText.TabIndex = 4;
            this.pText.Text = "uiPanel1";
            this.pText.TextAlignment = ContentAlignment.MiddleCenter;
            this.pLevel4.Dock = DockStyle.Fill;
            this.pLevel4.Font = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.pLevel4.Location = new Point(692, 6);
            this.pLevel4.Margin = new Padding(4, 5, 4, 5);
            this.pLevel4.MinimumSize = new Size(1, 1);
            this.pLevel4.Name = "pLevel4";
            this.pLevel4.Size = new Size(220, 458);
            this.pLevel4.TabIndex = 3;
            this.pLevel4.Text = "uiPanel1";
            this.pLevel4.TextAlignment = ContentAlignment.MiddleCenter;
            this.pLevel3.Dock = DockStyle.Fill;
            this.pLevel3.Font = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.pLevel3.Location = new Point(463, 6);
            this.pLevel3.Margin = new Padding(4, 5, 4, 5);
            this.pLevel3.MinimumSize = new Size(1, 1);
            this.pLevel3.Name = "pLevel3";
            this.pLevel3.Size = new Size(220, 458);
            this.pLevel3.TabIndex = 2;
            this.pLevel3.Text = "uiPanel1";
            this.pLevel3.TextAlignment = ContentAlignment.MiddleCenter;
            this.pLevel2.Dock = DockStyle.Fill;
            this.pLevel2.Font = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.pLevel2.Location = new Point(234, 6);
            this.pLevel2.Margin = new Padding(4, 5, 4, 5);
            this.pLevel2.MinimumSize = new Size(1, 1);
            this.pLevel2.Name = "pLevel2";
            this.pLevel2.Size = new Size(220, 458);
            this.pLevel2.TabIndex = 1;
            this.pLevel2.Text = "uiPanel1";
            this.pLevel2.TextAlignment = ContentAlignment.MiddleCenter;
            this.pLevel1.Dock = DockStyle.Fill;
            this.pLevel1.Font = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.pLevel1.Location = new Point(5, 6);
            this.pLevel1.Margin = new Padding(4, 5, 4, 5);
            this.pLevel1.MinimumSize = new Size(1, 1);
            this.pLevel1.Name = "pLevel1";
            this.pLevel1.RectSize = 2;
            this.pLevel1.Size = new Size(220, 458);
            this.pLevel1.TabIndex = 0;
            this.pLevel1.Text = "uiPanel1";
            this.pLevel1.TextAlignment = ContentAlignment.MiddleCenter;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Controls.Add(this.btnOK, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Right;
            this.tableLayoutPanel1.Location = new Point(949, 479);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Size = new Size(200, 34);
            this.tableLayoutPanel1.TabIndex = 1;
            this.btnOK.Cursor = Cursors.Hand;
            this.btnOK.Font = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.btnOK.Location = new Point(103, 3);
            this.btnOK.MinimumSize = new Size(1, 1);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(94, 28);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "保存";
            this.btnOK.TipsFont = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Cursor = Cursors.Hand;
            this.btnCancel.Font = new Font("宋体", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.btnCancel.Location = new Point(3, 3);
            this.btnCancel.MinimumSize = new Size(1, 1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(94, 28);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "取消";
            this.btnCancel.TipsFont = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            this.btnCancel.Visible = false;
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.uiTableLayoutPanel1);
            this.Name = nameof(UCStyleLib);
            this.Size = new Size(1152, 516);
            this.uiTableLayoutPanel1.ResumeLayout(false);
            this.pStyle.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
