/*
 * Grid that tints the cell under the mouse light blue and clears the tint when the mouse leaves.
 */
using Sunny.UI;
using System.Drawing;
using System.Windows.Forms;

namespace VelriLia.Office.UI
{
    /// <summary>
    /// 鼠标所在的单元格高亮显示的表格
    /// </summary>
    public class HighlightDataGridView : UIDataGridView
    {
        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseEnter(e);
            // Index -1 marks a header cell, which Rows and Cells cannot index.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0) Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.FromArgb(155, 200, 255);
        }

        protected override void OnCellMouseLeave(DataGridViewCellEventArgs e)
        {
            base.OnCellMouseLeave(e);
            // Color.Empty drops the cell's own color, so the inherited style shows again.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0) Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.Empty;
        }
    }
}
