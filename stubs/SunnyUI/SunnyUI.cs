// Stand-in for the Sunny.UI WinForms library, which is not served: only the types and members
// the add-in calls, written from its callers, each on the nearest WinForms control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIStyle
    {
        Custom,
        Blue,
        Green,
        Red
    }

    /// <summary>The main colour of each style; Custom keeps the colours the control was given.</summary>
    public static class UIStyles
    {
        public static Color Color(UIStyle style)
        {
            switch (style)
            {
                case UIStyle.Blue: return System.Drawing.Color.FromArgb(80, 160, 255);
                case UIStyle.Green: return System.Drawing.Color.FromArgb(110, 190, 40);
                case UIStyle.Red: return System.Drawing.Color.FromArgb(230, 80, 80);
                default: return System.Drawing.Color.Empty;
            }
        }

        internal static HorizontalAlignment Horizontal(ContentAlignment alignment)
        {
            var a = (int)alignment;
            return (a & 0x444) != 0 ? HorizontalAlignment.Right : (a & 0x222) != 0 ? HorizontalAlignment.Center : HorizontalAlignment.Left;
        }
    }

    /// <summary>A form without the system border: its top padding is the title band, where it
    /// draws its Text and a close box.</summary>
    public class UIForm : Form
    {
        private UIStyle style;

        public UIForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            Padding = new Padding(0, 35, 0, 0);
            ResizeRedraw = true;
        }

        private Rectangle CloseBox => new Rectangle(Width - Padding.Top, 0, Padding.Top, Padding.Top);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var c = UIStyles.Color(style);
            using (var brush = new SolidBrush(c.IsEmpty ? UIStyles.Color(UIStyle.Blue) : c))
                e.Graphics.FillRectangle(brush, 0, 0, Width, Padding.Top);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(8, 0, Width - Padding.Top - 8, Padding.Top), System.Drawing.Color.White, TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(e.Graphics, "✕", Font, CloseBox, System.Drawing.Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (CloseBox.Contains(e.Location)) Close();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        public UIStyle Style
        {
            get => style;
            set
            {
                style = value;
                var c = UIStyles.Color(value);
                if (!c.IsEmpty) BackColor = System.Drawing.Color.FromArgb(243, 249, 255);
            }
        }

        public bool StyleCustomMode { get; set; }

        public Rectangle ZoomScaleRect { get; set; }

        /// <summary>Esc closes the form.</summary>
        public bool EscClose { get; set; }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (EscClose && keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    public class UIUserControl : UserControl
    {
    }

    public class UIButton : Button
    {
        private UIStyle style;

        public UIStyle Style
        {
            get => style;
            set
            {
                style = value;
                var c = UIStyles.Color(value);
                if (c.IsEmpty) return;
                FlatStyle = FlatStyle.Flat;
                BackColor = c;
                FlatAppearance.BorderColor = c;
                ForeColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// This is only stored. The stub draws no tips text, where Sunny.UI's UIButton uses this
        /// font for its tips badge.
        /// </summary>
        public Font TipsFont { get; set; }
    }

    /// <summary>A text box in a border of RectColor, with a watermark shown while it is empty.</summary>
    public class UITextBox : Panel
    {
        private readonly TextBox edit = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };

        private readonly Label watermark = new Label { ForeColor = System.Drawing.Color.Gray, Dock = DockStyle.Fill, AutoSize = false };

        private UIStyle style;

        public UITextBox()
        {
            Padding = new Padding(2);
            Controls.Add(watermark);
            Controls.Add(edit);
            watermark.Click += (s, e) => edit.Focus();
            edit.TextChanged += (s, e) =>
            {
                watermark.Visible = edit.Text.Length == 0 && watermark.Text.Length > 0;
                OnTextChanged(e);
            };
            RectColor = UIStyles.Color(UIStyle.Blue);
        }

        public override string Text
        {
            get => edit.Text;
            set => edit.Text = value;
        }

        public char PasswordChar
        {
            get => edit.PasswordChar;
            set => edit.PasswordChar = value;
        }

        public string Watermark
        {
            get => watermark.Text;
            set
            {
                watermark.Text = value ?? "";
                watermark.Visible = edit.Text.Length == 0 && watermark.Text.Length > 0;
                if (watermark.Visible) watermark.BringToFront();
            }
        }

        public ContentAlignment TextAlignment
        {
            get => watermark.TextAlign;
            set
            {
                watermark.TextAlign = value;
                edit.TextAlign = UIStyles.Horizontal(value);
            }
        }

        public UIStyle Style
        {
            get => style;
            set
            {
                style = value;
                var c = UIStyles.Color(value);
                if (!c.IsEmpty) RectColor = ButtonFillColor = ButtonRectColor = c;
            }
        }

        /// <summary>The border colour.</summary>
        public Color RectColor
        {
            get => BackColor;
            set => BackColor = value;
        }

        /// <summary>
        /// These colours are only stored. The stub has no built-in button or scroll bar to paint,
        /// where Sunny.UI's UITextBox draws its button and scroll bar in them.
        /// </summary>
        public Color FillColor2 { get; set; }

        public Color ButtonFillColor { get; set; }

        public Color ButtonFillHoverColor { get; set; }

        public Color ButtonFillPressColor { get; set; }

        public Color ButtonRectColor { get; set; }

        public Color ButtonRectHoverColor { get; set; }

        public Color ButtonRectPressColor { get; set; }

        public Color ScrollBarColor { get; set; }

        public bool ShowText { get; set; }

        public bool StyleCustomMode { get; set; }
    }

    /// <summary>A drop-down list whose items are drawn in the fill, hover and selected colours.</summary>
    public class UIComboBox : ComboBox
    {
        private readonly Label watermark = new Label { ForeColor = System.Drawing.Color.Gray, AutoSize = false, Dock = DockStyle.Fill };

        private UIStyle style;

        public UIComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            Controls.Add(watermark);
            watermark.Click += (s, e) => Focus();
            TextChanged += (s, e) => watermark.Visible = Text.Length == 0 && watermark.Text.Length > 0;
        }

        public UIStyle Style
        {
            get => style;
            set
            {
                style = value;
                var c = UIStyles.Color(value);
                if (!c.IsEmpty) ItemHoverColor = c;
            }
        }

        public Color FillColor
        {
            get => BackColor;
            set => BackColor = value;
        }

        public Color ItemHoverColor { get; set; } = UIStyles.Color(UIStyle.Blue);

        public Color ItemSelectForeColor { get; set; } = System.Drawing.Color.White;

        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;

        public string Watermark
        {
            get => watermark.Text;
            set
            {
                watermark.Text = value ?? "";
                watermark.Visible = Text.Length == 0 && watermark.Text.Length > 0;
            }
        }

        public bool ShowText { get; set; }

        public int SymbolSize { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            var selected = (e.State & DrawItemState.Selected) != 0;
            using (var back = new SolidBrush(selected ? ItemHoverColor : BackColor))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            var flags = UIStyles.Horizontal(TextAlignment) == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter
                : UIStyles.Horizontal(TextAlignment) == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, selected ? ItemSelectForeColor : ForeColor, flags | TextFormatFlags.VerticalCenter);
        }
    }

    public class UICheckBox : CheckBox
    {
        private UIStyle style;

        public UIStyle Style
        {
            get => style;
            set
            {
                style = value;
                var c = UIStyles.Color(value);
                if (!c.IsEmpty) CheckBoxColor = c;
            }
        }

        public bool StyleCustomMode { get; set; }

        /// <summary>The colour of the box, drawn flat.</summary>
        public Color CheckBoxColor
        {
            get => FlatAppearance.BorderColor;
            set
            {
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderColor = value;
                FlatAppearance.CheckedBackColor = value;
            }
        }
    }

    /// <summary>A panel with a blue border of RectSize pixels and its Text drawn at TextAlignment.</summary>
    public class UIPanel : Panel
    {
        private int rectSize = 1;

        public UIPanel()
        {
            ResizeRedraw = true;
        }

        public int RectSize
        {
            get => rectSize;
            set
            {
                rectSize = value;
                Invalidate();
            }
        }

        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleCenter;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (RectSize > 0)
            {
                using (var pen = new Pen(UIStyles.Color(UIStyle.Blue), RectSize))
                {
                    // The border is always drawn in the Blue style colour. Sunny.UI's UIPanel
                    // takes it from its RectColor and style, which this stub does not have.
                    e.Graphics.DrawRectangle(pen, RectSize / 2, RectSize / 2, Width - RectSize, Height - RectSize);
                }
            }
            if (!string.IsNullOrEmpty(Text))
            {
                var h = UIStyles.Horizontal(TextAlignment);
                var flags = h == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : h == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, flags | TextFormatFlags.VerticalCenter);
            }
        }
    }

    public class UITableLayoutPanel : TableLayoutPanel
    {
        public string TagString { get; set; }
    }

    public class UILabel : Label
    {
    }

    public class UILinkLabel : LinkLabel
    {
    }

    /// <summary>A grid with striped rows that reports the selected row as SelectIndexChange.</summary>
    public class UIDataGridView : DataGridView
    {
        public event Action<object, int> SelectIndexChange;

        public UIDataGridView()
        {
            SelectionChanged += (s, e) => SelectIndexChange?.Invoke(this, SelectedIndex);
        }

        public int SelectedIndex
        {
            get => CurrentCell?.RowIndex ?? -1;
            set
            {
                if (value >= 0 && value < Rows.Count) CurrentCell = Rows[value].Cells[0];
            }
        }

        public Color StripeOddColor
        {
            get => AlternatingRowsDefaultCellStyle.BackColor;
            set => AlternatingRowsDefaultCellStyle.BackColor = value;
        }
    }

    /// <summary>Message boxes of the named kind.</summary>
    public static class UIMessageBox
    {
        /// <summary>
        /// The stub ignores showMask and delay and shows a standard Windows MessageBox with a fixed
        /// caption, where Sunny.UI opens its own styled message form.
        /// </summary>
        public static void ShowError(string message, bool showMask = true, int delay = 0)
        {
            MessageBox.Show(message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string message, bool showMask = true, int delay = 0)
        {
            MessageBox.Show(message, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowSuccess(string message, bool showMask = true, int delay = 0)
        {
            MessageBox.Show(message, "成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
