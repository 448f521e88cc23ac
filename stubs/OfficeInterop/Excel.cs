// Stand-in for the Microsoft.Office.Interop.Excel interop assembly, which the host supplies: only
// the types and members the add-in calls, written from its callers. C# cannot declare the indexed
// property Range[Cell1, Cell2], so Application.Range and Worksheet.Range are a Range whose
// indexer gives the range: app.Range["A1"], like sheet.Cells[row, column].
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Vbe.Interop;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Values run 0-3 here; in Excel they are -4108, -4130, -4131 and -4152, so casts to or from
    /// int differ.
    /// </summary>
    public enum XlHAlign
    {
        xlHAlignCenter,
        xlHAlignJustify,
        xlHAlignLeft,
        xlHAlignRight
    }

    public enum XlRunAutoMacro
    {
        /// <summary>
        /// 0 here; Excel's xlAutoActivate is 3.
        /// </summary>
        xlAutoActivate
    }

    [ComImport, Guid("81e9e48a-aa99-443d-b3f5-b19ae2bd7bb8")]
    public interface Application
    {
        Range Range { get; }

        object Selection { get; }

        Workbook ActiveWorkbook { get; }

        Worksheet ActiveSheet { get; }

        bool EnableEvents { get; set; }

        CommandBars CommandBars { get; }

        object Run(object Macro);
    }

    [ComImport, Guid("629311e0-61d5-4ce8-865e-25a9f4043790")]
    public interface Workbook
    {
        string FullName { get; }

        Sheets Worksheets { get; }

        Sheets Sheets { get; }

        Worksheet ActiveSheet { get; }

        VBProject VBProject { get; }

        void RunAutoMacros(XlRunAutoMacro Which);
    }

    [ComImport, Guid("05b26e9e-8791-4100-b021-0e451d7233ca")]
    public interface Sheets : IEnumerable
    {
        int Count { get; }

        object this[object Index] { get; }

        object Add([Optional] object Before, [Optional] object After, [Optional] object Count, [Optional] object Type);
    }

    [ComImport, Guid("e9499a4d-54ed-4841-8eb7-622559143f3b")]
    public interface Worksheet
    {
        string Name { get; set; }

        Range Range { get; }

        Range Cells { get; }

        Range UsedRange { get; }

        Shapes Shapes { get; }
    }

    [ComImport, Guid("9468e272-b13e-457f-a8ba-cecf38de2045")]
    public interface Shapes
    {
        object AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height);
    }

    [ComImport, Guid("a362e3d0-3de7-4728-98d3-e612645bc09b")]
    public interface Range : IEnumerable
    {
        Range this[object RowIndex, [Optional] object ColumnIndex] { get; }

        object Value2 { get; set; }

        string Text { get; }

        object Formula { get; set; }

        object FormulaArray { get; set; }

        int Count { get; }

        long CountLarge { get; }

        Range Rows { get; }

        Range Columns { get; }

        Range Cells { get; }

        Range MergeArea { get; }

        bool MergeCells { get; }

        Range CurrentRegion { get; }

        Range EntireColumn { get; }

        Font Font { get; }

        Interior Interior { get; }

        object HorizontalAlignment { get; set; }

        object ColumnWidth { get; set; }

        Range get_Offset(object RowOffset, object ColumnOffset);

        object AutoFit();

        object Select();
    }

    [ComImport, Guid("238f16e4-ce0d-4b00-bbaf-ec330cdd0091")]
    public interface Font
    {
        object Name { get; set; }

        object Size { get; set; }

        object Bold { get; set; }

        object Color { get; set; }
    }

    [ComImport, Guid("a3636abc-f7cb-4c0a-94fd-5f965ec57f45")]
    public interface Interior
    {
        object Color { get; set; }
    }

    /// <summary>A stand-in Excel for a program to hand the add-in: nothing is open.</summary>
    public class ApplicationClass : Application
    {
        public Range Range => null;

        public object Selection => null;

        public Workbook ActiveWorkbook => null;

        public Worksheet ActiveSheet => null;

        public bool EnableEvents { get; set; }

        /// <summary>
        /// Null in this stub; Excel always gives its command bars.
        /// </summary>
        public CommandBars CommandBars => null;

        /// <summary>
        /// Throws for any macro, where Excel runs the named macro.
        /// </summary>
        public object Run(object Macro)
        {
            throw new NotSupportedException();
        }
    }
}
