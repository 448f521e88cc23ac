namespace VelriLia.Office.UI
{
    partial class DlgTemplate
    {
        public string dirName
        {
            get { return _dirName; }
            set { _dirName = value; }
        }

        public string TemplateId
        {
            get { return templateId; }
            set { templateId = value; }
        }

        public System.Drawing.Image TemplateImage
        {
            get { return templateImage; }
            set { templateImage = value; }
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private HighlightDataGridView uiDataGridView1;
        private Sunny.UI.UIComboBox cbxIndustry;
        private Sunny.UI.UILabel uiLabel1;
        private Sunny.UI.UILabel uiLabel2;
        private Sunny.UI.UIComboBox cbxStyle;
        private Sunny.UI.UILabel uiLabel3;
        private Sunny.UI.UIComboBox cbxColor;
        private Sunny.UI.UITableLayoutPanel uiTableLayoutPanel1;
        private Sunny.UI.UITableLayoutPanel uiTableLayoutPanel2;
        private Sunny.UI.UITableLayoutPanel uiTableLayoutPanel3;
        private Sunny.UI.UIButton uiButton1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            cbxIndustry = new Sunny.UI.UIComboBox();
            uiLabel1 = new Sunny.UI.UILabel();
            uiLabel2 = new Sunny.UI.UILabel();
            cbxStyle = new Sunny.UI.UIComboBox();
            uiLabel3 = new Sunny.UI.UILabel();
            cbxColor = new Sunny.UI.UIComboBox();
            uiTableLayoutPanel1 = new Sunny.UI.UITableLayoutPanel();
            uiTableLayoutPanel2 = new Sunny.UI.UITableLayoutPanel();
            uiDataGridView1 = new HighlightDataGridView();
            uiTableLayoutPanel3 = new Sunny.UI.UITableLayoutPanel();
            uiButton1 = new Sunny.UI.UIButton();
            uiTableLayoutPanel1.SuspendLayout();
            uiTableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)uiDataGridView1).BeginInit();
            uiTableLayoutPanel3.SuspendLayout();
            SuspendLayout();
            // 
            // cbxIndustry
            // 
            cbxIndustry.DataSource = null;
            cbxIndustry.FillColor = System.Drawing.Color.White;
            cbxIndustry.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            cbxIndustry.ItemHoverColor = System.Drawing.Color.FromArgb(155, 200, 255);
            cbxIndustry.ItemSelectForeColor = System.Drawing.Color.FromArgb(235, 243, 255);
            cbxIndustry.Location = new System.Drawing.Point(207, 5);
            cbxIndustry.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            cbxIndustry.MinimumSize = new System.Drawing.Size(63, 0);
            cbxIndustry.Name = "cbxIndustry";
            cbxIndustry.Padding = new System.Windows.Forms.Padding(0, 0, 30, 2);
            cbxIndustry.Size = new System.Drawing.Size(150, 19);
            cbxIndustry.SymbolSize = 24;
            cbxIndustry.TabIndex = 2;
            cbxIndustry.Text = "全部";
            cbxIndustry.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            cbxIndustry.Watermark = "";
            cbxIndustry.SelectedIndexChanged += cbxIndustry_SelectedIndexChanged;
            // 
            // uiLabel1
            // 
            uiLabel1.Dock = System.Windows.Forms.DockStyle.Right;
            uiLabel1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiLabel1.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            uiLabel1.Location = new System.Drawing.Point(160, 0);
            uiLabel1.Name = "uiLabel1";
            uiLabel1.Size = new System.Drawing.Size(40, 33);
            uiLabel1.TabIndex = 3;
            uiLabel1.Text = "行业";
            uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uiLabel2
            // 
            uiLabel2.Dock = System.Windows.Forms.DockStyle.Right;
            uiLabel2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiLabel2.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            uiLabel2.Location = new System.Drawing.Point(566, 0);
            uiLabel2.Name = "uiLabel2";
            uiLabel2.Size = new System.Drawing.Size(40, 33);
            uiLabel2.TabIndex = 5;
            uiLabel2.Text = "风格";
            uiLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbxStyle
            // 
            cbxStyle.DataSource = null;
            cbxStyle.FillColor = System.Drawing.Color.White;
            cbxStyle.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            cbxStyle.ItemHoverColor = System.Drawing.Color.FromArgb(155, 200, 255);
            cbxStyle.ItemSelectForeColor = System.Drawing.Color.FromArgb(235, 243, 255);
            cbxStyle.Location = new System.Drawing.Point(613, 5);
            cbxStyle.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            cbxStyle.MinimumSize = new System.Drawing.Size(63, 0);
            cbxStyle.Name = "cbxStyle";
            cbxStyle.Padding = new System.Windows.Forms.Padding(0, 0, 30, 2);
            cbxStyle.Size = new System.Drawing.Size(150, 19);
            cbxStyle.SymbolSize = 24;
            cbxStyle.TabIndex = 4;
            cbxStyle.Text = "全部";
            cbxStyle.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            cbxStyle.Watermark = "";
            cbxStyle.SelectedIndexChanged += cbxStyle_SelectedIndexChanged;
            // 
            // uiLabel3
            // 
            uiLabel3.Dock = System.Windows.Forms.DockStyle.Right;
            uiLabel3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiLabel3.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            uiLabel3.Location = new System.Drawing.Point(972, 0);
            uiLabel3.Name = "uiLabel3";
            uiLabel3.Size = new System.Drawing.Size(40, 33);
            uiLabel3.TabIndex = 7;
            uiLabel3.Text = "颜色";
            uiLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbxColor
            // 
            cbxColor.DataSource = null;
            cbxColor.FillColor = System.Drawing.Color.White;
            cbxColor.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            cbxColor.ItemHoverColor = System.Drawing.Color.FromArgb(155, 200, 255);
            cbxColor.ItemSelectForeColor = System.Drawing.Color.FromArgb(235, 243, 255);
            cbxColor.Location = new System.Drawing.Point(1019, 5);
            cbxColor.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            cbxColor.MinimumSize = new System.Drawing.Size(63, 0);
            cbxColor.Name = "cbxColor";
            cbxColor.Padding = new System.Windows.Forms.Padding(0, 0, 30, 2);
            cbxColor.Size = new System.Drawing.Size(150, 19);
            cbxColor.SymbolSize = 24;
            cbxColor.TabIndex = 6;
            cbxColor.Text = "全部";
            cbxColor.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            cbxColor.Watermark = "";
            cbxColor.SelectedIndexChanged += cbxColor_SelectedIndexChanged;
            // 
            // uiTableLayoutPanel1
            // 
            uiTableLayoutPanel1.ColumnCount = 1;
            uiTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            uiTableLayoutPanel1.Controls.Add(uiTableLayoutPanel2, 0, 0);
            uiTableLayoutPanel1.Controls.Add(uiDataGridView1, 0, 1);
            uiTableLayoutPanel1.Controls.Add(uiTableLayoutPanel3, 0, 2);
            uiTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            uiTableLayoutPanel1.Location = new System.Drawing.Point(0, 35);
            uiTableLayoutPanel1.Name = "uiTableLayoutPanel1";
            uiTableLayoutPanel1.RowCount = 3;
            uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7.968128F));
            uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 92.03188F));
            uiTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
            uiTableLayoutPanel1.Size = new System.Drawing.Size(1226, 530);
            uiTableLayoutPanel1.TabIndex = 9;
            uiTableLayoutPanel1.TagString = null;
            uiTableLayoutPanel1.Paint += uiTableLayoutPanel1_Paint;
            // 
            // uiTableLayoutPanel2
            // 
            uiTableLayoutPanel2.ColumnCount = 6;
            uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.55738F));
            uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.72131F));
            uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            uiTableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            uiTableLayoutPanel2.Controls.Add(cbxColor, 5, 0);
            uiTableLayoutPanel2.Controls.Add(cbxStyle, 3, 0);
            uiTableLayoutPanel2.Controls.Add(cbxIndustry, 1, 0);
            uiTableLayoutPanel2.Controls.Add(uiLabel1, 0, 0);
            uiTableLayoutPanel2.Controls.Add(uiLabel3, 4, 0);
            uiTableLayoutPanel2.Controls.Add(uiLabel2, 2, 0);
            uiTableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            uiTableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            uiTableLayoutPanel2.Name = "uiTableLayoutPanel2";
            uiTableLayoutPanel2.RowCount = 1;
            uiTableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            uiTableLayoutPanel2.Size = new System.Drawing.Size(1220, 33);
            uiTableLayoutPanel2.TabIndex = 0;
            uiTableLayoutPanel2.TagString = null;
            // 
            // uiDataGridView1
            // 
            uiDataGridView1.AllowUserToAddRows = false;
            uiDataGridView1.AllowUserToDeleteRows = false;
            uiDataGridView1.AllowUserToResizeColumns = false;
            uiDataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(235, 243, 255);
            uiDataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            uiDataGridView1.BackgroundColor = System.Drawing.Color.DimGray;
            uiDataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Sunken;
            uiDataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(80, 160, 255);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            uiDataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            uiDataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            uiDataGridView1.ColumnHeadersVisible = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            uiDataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            uiDataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            uiDataGridView1.EnableHeadersVisualStyles = false;
            uiDataGridView1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiDataGridView1.GridColor = System.Drawing.Color.FromArgb(80, 160, 255);
            uiDataGridView1.Location = new System.Drawing.Point(3, 42);
            uiDataGridView1.MultiSelect = false;
            uiDataGridView1.Name = "uiDataGridView1";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(235, 243, 255);
            dataGridViewCellStyle4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(48, 48, 48);
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(80, 160, 255);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            uiDataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            uiDataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiDataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle5;
            uiDataGridView1.RowTemplate.Height = 23;
            uiDataGridView1.SelectedIndex = -1;
            uiDataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            uiDataGridView1.Size = new System.Drawing.Size(1220, 446);
            uiDataGridView1.StripeOddColor = System.Drawing.Color.FromArgb(235, 243, 255);
            uiDataGridView1.TabIndex = 1;
            uiDataGridView1.CellContentClick += OnCellContentClick;
            // 
            // uiTableLayoutPanel3
            // 
            uiTableLayoutPanel3.ColumnCount = 2;
            uiTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 89.2623F));
            uiTableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10.73771F));
            uiTableLayoutPanel3.Controls.Add(uiButton1, 1, 0);
            uiTableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            uiTableLayoutPanel3.Location = new System.Drawing.Point(3, 494);
            uiTableLayoutPanel3.Name = "uiTableLayoutPanel3";
            uiTableLayoutPanel3.RowCount = 1;
            uiTableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            uiTableLayoutPanel3.Size = new System.Drawing.Size(1220, 33);
            uiTableLayoutPanel3.TabIndex = 2;
            uiTableLayoutPanel3.TagString = null;
            // 
            // uiButton1
            // 
            uiButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            uiButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
            uiButton1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiButton1.Location = new System.Drawing.Point(1092, 3);
            uiButton1.MinimumSize = new System.Drawing.Size(1, 1);
            uiButton1.Name = "uiButton1";
            uiButton1.Size = new System.Drawing.Size(100, 27);
            uiButton1.TabIndex = 0;
            uiButton1.Text = "确定";
            uiButton1.TipsFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            uiButton1.Click += OnOkClick;
            // 
            // DlgTemplate
            // 
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(1226, 565);
            Controls.Add(uiTableLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgTemplate";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "选择PPT模板";
            ZoomScaleRect = new System.Drawing.Rectangle(15, 15, 800, 450);
            Load += DlgTemplate_Load;
            uiTableLayoutPanel1.ResumeLayout(false);
            uiTableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)uiDataGridView1).EndInit();
            uiTableLayoutPanel3.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
