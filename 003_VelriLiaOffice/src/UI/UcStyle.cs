/*
 * Edits one level's style: the constructor copies a StyleInfo's font and paragraph values into
 * input controls and lays them out as label-input rows under a title, and the read-only properties
 * read the inputs back each time they are asked, the numbering ones through the selected
 * DisplayStyle.
 */
using Office.Common;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace VelriLia.Office.UI
{
    /// <summary>
    /// 一个级别（标题1-4或正文）的样式编辑：字体、字号、加粗、行距、首行缩进和编号格式
    /// </summary>
    public class UcStyle : UIUserControl
    {
        private readonly ComboBox cbxFont = new ComboBox { Dock = DockStyle.Fill };
        private readonly NumericUpDown numSize = new NumericUpDown { Dock = DockStyle.Fill, Minimum = 5, Maximum = 72 };
        private readonly CheckBox chkBold = new CheckBox { Text = "加粗", Dock = DockStyle.Fill };
        /// <summary>
        /// Steps of 0.5 with one decimal shown, from the default minimum 0 up to 100.
        /// </summary>
        private readonly NumericUpDown numLineSpacing = new NumericUpDown { Dock = DockStyle.Fill, DecimalPlaces = 1, Increment = 0.5m, Maximum = 100 };
        private readonly NumericUpDown numIndent = new NumericUpDown { Dock = DockStyle.Fill, Maximum = 10 };
        private readonly ComboBox cbxNumber = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        /// <summary>
        /// 正文（displayName为空）只有“正文”一种编号；标题从DisplayStyle中选择，默认选中displayName对应的格式
        /// </summary>
        public UcStyle(StyleInfo style, int level, string displayName)
        {
            var font = style.WordStyles.Font;
            var paragraph = style.WordStyles.ParagraphFormat;
            // The box stays editable, so a font that is not installed still shows, and FontName
            // gives whatever text is typed.
            cbxFont.Items.AddRange(new InstalledFontCollection().Families.Select(f => (object)f.Name).ToArray());
            cbxFont.Text = font.Name;
            // Clamped into 5-72: a size of 80 shows as 72, one of 3 as 5.
            numSize.Value = Math.Max(numSize.Minimum, Math.Min(numSize.Maximum, font.Size));
            chkBold.Checked = font.Bold;
            // Not clamped: NumericUpDown throws ArgumentOutOfRangeException for a line spacing
            // outside 0-100 or an indent outside 0-10.
            numLineSpacing.Value = (decimal)paragraph.LineSpacing;
            numIndent.Value = paragraph.FirstLineIndent;
            List<DisplayStyle> numbers = string.IsNullOrEmpty(displayName) ? new List<DisplayStyle> { DisplayStyle.StyleZW } : DisplayStyle.GetAll();
            cbxNumber.Items.AddRange(numbers.ToArray());
            // Falls back to the first entry when no Name matches, which needs the list to hold at
            // least one entry.
            cbxNumber.SelectedItem = numbers.FirstOrDefault(d => d.Name == displayName) ?? numbers[0];
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
            // The title takes row 0, so AddRow starts at row 1.
            table.Controls.Add(new UILabel { Text = style.StyleName ?? $"{level}级", AutoSize = true }, 0, 0);
            AddRow(table, "字体", cbxFont);
            AddRow(table, "字号", numSize);
            AddRow(table, "", chkBold);
            AddRow(table, "行距", numLineSpacing);
            AddRow(table, "首行缩进", numIndent);
            AddRow(table, "编号", cbxNumber);
            Controls.Add(table);
        }

        private static void AddRow(TableLayoutPanel table, string label, Control input)
        {
            // The post-increment gives the old count as the new row's index and grows the table by
            // one row.
            var row = table.RowCount++;
            table.Controls.Add(new UILabel { Text = label, AutoSize = true }, 0, row);
            table.Controls.Add(input, 1, row);
        }

        private DisplayStyle Number => (DisplayStyle)cbxNumber.SelectedItem;

        public string FontName => cbxFont.Text;

        public int FontSize => (int)numSize.Value;

        public bool Bold => chkBold.Checked;

        public double LineSpacing => (double)numLineSpacing.Value;

        public int FirstLineIndent => (int)numIndent.Value;

        public string Regex => Number.Regex;

        public string NumberFormat => Number.Format;

        public int NumberStyle => Number.NumberStyle;

        public string DisplayName => Number.Name;
    }
}
