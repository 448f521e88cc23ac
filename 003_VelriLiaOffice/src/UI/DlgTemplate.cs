/*
 * Shows a dialog for picking a slide template from a list of template records read from a JSON
 * file, laid out as thumbnails three to a grid row. The constructor parses the records once and
 * fills three filter combo boxes with the distinct industry, color and style values. Each combo
 * change calls LoadTemplates with the current text of all three combos, which rebuilds the bound
 * table and the grid columns. Thumbnails are loaded lazily in CellFormatting and cached by path.
 * The content-click handler reads that cache and exposes the picked id and image through
 * TemplateId and TemplateImage, and the OK handler keeps the dialog open until an id is set.
 */
using Newtonsoft.Json;
using VelriLia.Common;
using VelriLia.Common.Entity;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VelriLia.Office.UI
{
    public partial class DlgTemplate : UIForm
    {
        /// <summary>
        /// Folder name passed to Static.GetTemplateInfoImagePath to find the thumbnail files. The
        /// Load handler reads it, so a caller must set dirName before the form loads.
        /// </summary>
        string _dirName = "WDDTemplateInfo";
        /// <summary>
        /// Backing fields for the dialog's result. OnCellContentClick sets both to null when a
        /// placeholder cell is clicked.
        /// </summary>
        string templateId;
        Image templateImage;
        /// <summary>
        /// 图片缓存字典
        /// </summary>
        private Dictionary<string, Image> imageCache = new Dictionary<string, Image>();

        /// <summary>
        /// Parsed once in the constructor. Every reload filters this list in memory and does not
        /// read the file again.
        /// </summary>
        List<TemplateInfo> templateList;
        /// <summary>
        /// 创建空图片占位
        /// </summary>
        private Image emptyImage;

        public DlgTemplate()
        {
            InitializeComponent();

            uiDataGridView1.SelectIndexChange += uiDataGridView1_SelectIndexChange;
            uiDataGridView1.SelectionChanged += uiDataGridView1_SelectionChanged;

            // CellFormatting turns the path strings stored in image cells into bitmaps for
            // display. CellClick clears the selection of placeholder cells.
            uiDataGridView1.CellClick += OnDataGridViewCellClick;
            uiDataGridView1.CellFormatting += OnDataGridViewCellFormatting;
            // Suppresses the grid's DataError exception, so a cell value the grid cannot format is
            // dropped instead of raising an error.
            uiDataGridView1.DataError += (s, args) => { args.ThrowException = false; };
            
            // 创建空图片
            emptyImage = CreateEmptyImage(400, 225);

            // Read synchronously in the constructor, so a missing file or malformed JSON throws
            // here before the dialog is shown.
            using (var fs = File.OpenRead(Static.GetTemplateInfoFile()))
            {
                using (var sr = new StreamReader(fs))
                {
                    var content = sr.ReadToEnd();
                    templateList = JsonConvert.DeserializeObject<List<TemplateInfo>>(content);
                }
            }
            List<string> industries = templateList.Select(t => t.industry).Distinct().ToList();
            List<string> colors = templateList.Select(t => t.color).Distinct().ToList();
            List<string> styles = templateList.Select(t => t.style).Distinct().ToList();

            // "全部" is the first item of each combo and is also the value LoadTemplates treats as
            // "no filter", so choosing it removes that filter.
            cbxIndustry.Items.Add("全部");
            cbxColor.Items.Add("全部");
            cbxStyle.Items.Add("全部");
            foreach (var item in industries)
            {
                cbxIndustry.Items.Add(item);
            }
            foreach (var item in colors)
            {
                cbxColor.Items.Add(item);
            }
            foreach (var item in styles)
            {
                cbxStyle.Items.Add(item);
            }
        }

        private void uiDataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in uiDataGridView1.SelectedRows)
            {
                row.DefaultCellStyle.BackColor = Color.LightBlue;
                row.DefaultCellStyle.ForeColor = Color.White;
            }
        }

        private void uiDataGridView1_SelectIndexChange(object sender, int ColumnIndex)
        {
        }

        private void DlgTemplate_Load(object sender, EventArgs e)
        {
            LoadTemplates(dirName);
        }

        private void LoadTemplates(string dirName, string industry = "全部", string color = "全部", string style = "全部")
        {
            // Every reload disposes the cached thumbnails but the chosen template's, which the
            // caller still reads, and CellFormatting rebuilds them lazily as cells are painted.
            foreach (var img in imageCache.Values.Where(i => i != TemplateImage))
            {
                img.Dispose();
            }
            imageCache.Clear();

            DataTable dt = new DataTable();
            // Columns alternate between an image path and its template id, giving 模板1, 模板1Tag,
            // 模板2, 模板2Tag and so on. The id for the image column at index k therefore sits at k+1,
            // and the click and formatting handlers rely on this.
            for (int i = 0; i < 3; i++)
            {
                dt.Columns.Add($"模板{i + 1}", typeof(string));
                dt.Columns.Add($"模板{i + 1}Tag", typeof(string));
            }

            // The three filters are combined with AND. A template whose own field is literally
            // "全部" matches only when that filter is also "全部".
            List<TemplateInfo> filteredList = templateList.Where(l => industry == "全部" || l.industry == industry)
                .Where(l => color == "全部" || l.color == color)
                .Where(l => style == "全部" || l.style == style)
                .ToList();

            // Chunks the list into rows of three. With 7 matches, i takes the values 0, 3 and 6,
            // giving 3 rows, and the last row holds one template plus two placeholders.
            for (int i = 0; i < filteredList.Count; i += 3)
            {
                DataRow row = dt.NewRow();

                for (int j = 0; j < 3; j++)
                {
                    if (i + j < filteredList.Count)
                    {
                        // 存储图片路径
                        row[$"模板{j + 1}"] = Path.Combine(Static.GetTemplateInfoImagePath(dirName), filteredList[i + j].detailImage);
                        row[$"模板{j + 1}Tag"] = filteredList[i + j].templateIndexId;
                    }
                    else
                    {
                        // Placeholder cells get an empty path and the "EMPTY" tag. The formatting
                        // and click handlers test for that tag to draw emptyImage and to refuse
                        // selection.
                        row[$"模板{j + 1}"] = "";
                        row[$"模板{j + 1}Tag"] = "EMPTY";
                    }
                }

                dt.Rows.Add(row);
            }

            this.uiDataGridView1.SuspendLayout();
            
            // With automatic generation off, binding the table adds no second set of columns. The
            // columns added below must keep the same interleaved order as the DataTable.
            uiDataGridView1.AutoGenerateColumns = false;
            uiDataGridView1.Columns.Clear();

            // 添加3个模板列及其Tag列
            for (int i = 0; i < 3; i++)
            {
                // A width of 400 and the row height of 225 match the 400×225 box used by
                // LoadAndResizeImage and CreateEmptyImage.
                var imageColumn = new DataGridViewImageColumn
                {
                    Name = $"模板{i + 1}",
                    DataPropertyName = $"模板{i + 1}",
                    HeaderText = $"模板{i + 1}",
                    Width = 400,
                    ImageLayout = DataGridViewImageCellLayout.Zoom,
                    ValuesAreIcons = false
                };
                // 设置默认值为null
                imageColumn.DefaultCellStyle.NullValue = null;
                uiDataGridView1.Columns.Add(imageColumn);

                // 添加一个隐藏的文本列来存储Tag信息
                var tagColumn = new DataGridViewTextBoxColumn
                {
                    Name = $"模板{i + 1}Tag",
                    DataPropertyName = $"模板{i + 1}Tag",
                    Visible = false
                };
                uiDataGridView1.Columns.Add(tagColumn);
            }

            // Binding recreates the rows, so the row height can only be set after this assignment.
            uiDataGridView1.DataSource = dt;

            // 在数据源绑定后设置行高
            foreach (DataGridViewRow row in uiDataGridView1.Rows)
            {
                row.Height = 225;
            }

            this.uiDataGridView1.ResumeLayout();
        }

        private void FilterTemplate(string dirName)
        {
            // Reads the text of all three combos, so changing any one of them reapplies the
            // combined filter rather than that filter alone.
            LoadTemplates(dirName, cbxIndustry.Text, cbxColor.Text, cbxStyle.Text);
        }

        private void cbxIndustry_SelectedIndexChanged(object sender, EventArgs e)
        {
            FilterTemplate(dirName);
        }

        private void cbxStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            FilterTemplate(dirName);
        }

        private void cbxColor_SelectedIndexChanged(object sender, EventArgs e)
        {
            FilterTemplate(dirName);
        }

        private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // An index of -1 means the click landed on a header, which has no template behind it.
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            // Tag列在图片列之后添加，所以Tag列的索引 = 图片列索引 + 1
            string tag = uiDataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex + 1].Value?.ToString();

            // Clicking a placeholder clears any earlier choice, which makes OnOkClick reject it.
            if (tag == "EMPTY")
            {
                TemplateId = null;
                TemplateImage = null;
                return;
            }

            TemplateId = tag;

            // 获取图片路径
            string imagePath = uiDataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString();
            // TemplateImage changes only when the path is cached. A thumbnail that failed to load
            // is never cached, so in that case TemplateImage keeps its previous value while
            // TemplateId changes.
            if (!string.IsNullOrEmpty(imagePath) && imageCache.ContainsKey(imagePath))
            {
                TemplateImage = imageCache[imagePath];
            }
        }

        /// <summary>
        /// 处理单元格格式化事件
        /// </summary>
        private void OnDataGridViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // 只处理图片列
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            // 检查是否是Tag列，如果是Tag列则跳过
            if (uiDataGridView1.Columns[e.ColumnIndex].Name.Contains("Tag"))
                return;

            // 获取对应的Tag值
            int tagColumnIndex = e.ColumnIndex + 1;
            // Guards the +1 lookup in case the last column is an image column.
            if (tagColumnIndex >= uiDataGridView1.Columns.Count) return;

            var tagValue = uiDataGridView1.Rows[e.RowIndex].Cells[tagColumnIndex].Value;

            // 判断是否为空占位
            if (tagValue?.ToString() == "EMPTY")
            {
                // FormattingApplied tells the grid to use the supplied Image as is instead of
                // converting the cell's string value.
                e.Value = emptyImage;
                e.FormattingApplied = true;
                return;
            }

            // 获取图片路径
            string imagePath = e.Value?.ToString();
            if (string.IsNullOrEmpty(imagePath)) return;

            // 从缓存或加载图片
            if (imageCache.TryGetValue(imagePath, out Image cachedImage))
            {
                e.Value = cachedImage;
            }
            else
            {
                // A failed load shows emptyImage but is not cached, so the file is tried again the
                // next time the cell is formatted.
                try
                {
                    var image = LoadAndResizeImage(imagePath, 400, 225);
                    imageCache[imagePath] = image;
                    e.Value = image;
                }
                catch
                {
                    e.Value = emptyImage;
                }
            }

            e.FormattingApplied = true;
        }

        private void OnDataGridViewCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            int tagColumnIndex = e.ColumnIndex + 1;
            if (tagColumnIndex < uiDataGridView1.Columns.Count)
            {
                var tagValue = uiDataGridView1.Rows[e.RowIndex].Cells[tagColumnIndex].Value;
                if (tagValue?.ToString() == "EMPTY")
                {
                    // Keeps placeholder cells from appearing selected.
                    uiDataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = false;
                }
            }
        }

        private void uiTableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // The button's DialogResult is OK, so the form closes after this handler unless it
            // sets None, as it does here when no template id is set.
            if (string.IsNullOrEmpty(TemplateId))
            {
                UIMessageBox.ShowError("请选择有效的模板！");
                this.DialogResult = DialogResult.None;
                return;
            }
        }

        /// <summary>
        /// 创建空图片（使用GDI+绘制）
        /// </summary>
        private Image CreateEmptyImage(int width, int height)
        {
            // Built once in the constructor and shared by every placeholder cell. LoadTemplates'
            // disposal loop never touches it because it is not in imageCache.
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.FromArgb(240, 240, 240));

                // 绘制边框
                using (Pen pen = new Pen(Color.FromArgb(200, 200, 200), 2))
                {
                    // The 2-pixel pen is centered on the outline. Offsetting by 1 and shrinking by
                    // 3 keeps the whole stroke inside the bitmap.
                    g.DrawRectangle(pen, 1, 1, width - 3, height - 3);
                }

                // 绘制文字
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(180, 180, 180)))
                {
                    Font font = new Font("微软雅黑", 16, FontStyle.Regular);
                    StringFormat format = new StringFormat
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    };
                    g.DrawString("暂无模板", font, brush, new RectangleF(0, 0, width, height), format);
                    font.Dispose();
                }
            }
            return bitmap;
        }

        /// <summary>
        /// 加载并调整图片大小
        /// </summary>
        private Image LoadAndResizeImage(string imagePath, int maxWidth, int maxHeight)
        {
            // The using block disposes the source image when the method returns, which releases
            // the file Image.FromFile holds open. The returned bitmap is a separate drawn copy.
            using (Image sourceImage = Image.FromFile(imagePath))
            {
                double ratioX = (double)maxWidth / sourceImage.Width;
                double ratioY = (double)maxHeight / sourceImage.Height;
                // Uses the smaller ratio so both sides fit. For an 800×800 source, ratioX is 0.5
                // and ratioY is 0.28125, which gives 225×225.
                double ratio = Math.Min(ratioX, ratioY);

                // Never enlarges an image. A 200×100 source has a ratio of 2, which is capped to
                // 1, so it stays 200×100.
                if (ratio >= 1)
                    ratio = 1;

                int newWidth = (int)(sourceImage.Width * ratio);
                int newHeight = (int)(sourceImage.Height * ratio);

                // 创建新的位图
                Bitmap resultImage = new Bitmap(newWidth, newHeight);
                using (Graphics graphics = Graphics.FromImage(resultImage))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.DrawImage(sourceImage, 0, 0, newWidth, newHeight);
                }

                return resultImage;
            }
        }
    }
}
