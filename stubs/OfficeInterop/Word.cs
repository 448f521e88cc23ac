// Stand-in for the Microsoft.Office.Interop.Word interop assembly, which the host supplies: only
// the types and members the add-in calls, written from its callers. The interfaces are COM
// imports, so Find.Execute and Document.Range take their ref arguments by value as well. C#
// cannot declare the indexed property Range.Information, so it is a RangeInformation indexer.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdInformation
    {
        /// <summary>
        /// Word numbers wdVerticalPositionRelativeToPage 6; here it is 0.
        /// </summary>
        wdVerticalPositionRelativeToPage
    }

    public enum WdCollapseDirection
    {
        wdCollapseEnd
    }

    /// <summary>A BGR colour value; the add-in casts its own numbers.</summary>
    public enum WdColor
    {
    }

    public enum WdUnderline
    {
        /// <summary>
        /// Word numbers wdUnderlineSingle 1, with 0 meaning no underline; here it is 0.
        /// </summary>
        wdUnderlineSingle
    }

    public enum WdBorderType
    {
        /// <summary>
        /// Word numbers wdBorderBottom -3; here it is 0.
        /// </summary>
        wdBorderBottom
    }

    public enum WdLineStyle
    {
        wdLineStyleNone
    }

    public enum WdFindWrap
    {
        wdFindStop,
        wdFindContinue
    }

    public enum WdReplace
    {
        /// <summary>
        /// Word numbers these 1 and 2, with 0 for wdReplaceNone; here they are 0 and 1.
        /// </summary>
        wdReplaceOne,
        wdReplaceAll
    }

    public enum WdStatistic
    {
        /// <summary>
        /// Word numbers these 0, 2 and 5; here they are 0, 1 and 2, so only the word statistic
        /// keeps Word's number.
        /// </summary>
        wdStatisticWords,
        wdStatisticPages,
        wdStatisticCharactersWithSpaces
    }

    public enum WdHeaderFooterIndex
    {
        /// <summary>
        /// Word numbers wdHeaderFooterPrimary 1; here it is 0.
        /// </summary>
        wdHeaderFooterPrimary
    }

    public enum WdInlineShapeType
    {
        /// <summary>
        /// Word numbers wdInlineShapePicture 3; here it is 0.
        /// </summary>
        wdInlineShapePicture
    }

    public enum WdWrapType
    {
        /// <summary>
        /// Word numbers wdWrapInline 7; here it is 0.
        /// </summary>
        wdWrapInline
    }

    /// <summary>The style libraries store these numbers (0 to 3) as they are.</summary>
    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1,
        wdAlignParagraphRight = 2,
        wdAlignParagraphJustify = 3
    }

    public enum WdLineSpacing
    {
        wdLineSpaceAtLeast = 3,
        wdLineSpaceExactly = 4,
        wdLineSpaceMultiple = 5
    }

    /// <summary>The style libraries store Word's numbers (0 Arabic, 39 Chinese); cast from them.</summary>
    public enum WdListNumberStyle
    {
    }

    public enum WdTrailingCharacter
    {
        wdTrailingTab = 0,
        wdTrailingSpace = 1,
        wdTrailingNone = 2
    }

    [ComImport, Guid("8d594c5c-0474-4850-bae5-702aaf03904e")]
    public interface Application
    {
        Application Application { get; }

        Document ActiveDocument { get; }

        Documents Documents { get; }

        Selection Selection { get; }

        SmartArtLayouts SmartArtLayouts { get; }

        Options Options { get; }

        UndoRecord UndoRecord { get; }

        float LinesToPoints(float Lines);
    }

    [ComImport, Guid("2e2b29a3-cda4-4366-8c19-0fdbec2bcb16")]
    public interface Documents
    {
        int Count { get; }
    }

    [ComImport, Guid("ffeaa7f8-8999-4a58-8914-571ec975c347")]
    public interface Options
    {
        bool CheckGrammarAsYouType { get; set; }

        bool CheckSpellingAsYouType { get; set; }
    }

    [ComImport, Guid("24ad56d4-745e-425a-a902-7077939e96dd")]
    public interface UndoRecord
    {
        void StartCustomRecord(string Name);

        void EndCustomRecord();
    }

    [ComImport, Guid("0dbd61d4-07ca-46d6-b2e7-e4d90fee928f")]
    public interface Document
    {
        Application Application { get; }

        string FullName { get; }

        string Name { get; }

        Range Content { get; }

        Characters Characters { get; }

        Paragraphs Paragraphs { get; }

        Tables Tables { get; }

        Sections Sections { get; }

        Shapes Shapes { get; }

        InlineShapes InlineShapes { get; }

        Styles Styles { get; }

        ListTemplates ListTemplates { get; }

        Window ActiveWindow { get; }

        Shape Background { get; }

        bool GrammarChecked { get; set; }

        bool SpellingChecked { get; set; }

        bool ShowGrammaticalErrors { get; set; }

        bool ShowSpellingErrors { get; set; }

        Range Range([Optional] ref object Start, [Optional] ref object End);

        int ComputeStatistics(WdStatistic Statistic);

        void CheckGrammar();

        void CheckSpelling();
    }

    [ComImport, Guid("29822dff-a256-49b8-9957-08ee2d2dc32b")]
    public interface Window
    {
        View View { get; }
    }

    [ComImport, Guid("dfddcd2f-dc0b-46e6-856b-222550c19b24")]
    public interface View
    {
        bool DisplayBackgrounds { get; set; }
    }

    [ComImport, Guid("1a326717-0348-418d-817f-a6cf53b528b6")]
    public interface Characters
    {
        int Count { get; }
    }

    [ComImport, Guid("ab442531-f809-4e89-855b-74519ea712c9")]
    public interface Paragraphs : IEnumerable
    {
        int Count { get; }

        Paragraph this[int Index] { get; }

        Paragraph Add(object Range);
    }

    [ComImport, Guid("dcb30b27-1907-4e0f-873a-6046ad79f71a")]
    public interface Paragraph
    {
        Range Range { get; }

        WdParagraphAlignment Alignment { get; set; }

        object get_Style();

        void set_Style(object Style);
    }

    [ComImport, Guid("347ad4ae-c87a-4eb6-9d46-6349463e3a52")]
    public interface Tables
    {
        int Count { get; }

        Table Add(Range Range, int NumRows, int NumColumns);
    }

    [ComImport, Guid("aa442c8d-6a2a-4727-a29a-759421dc2ef6")]
    public interface Table
    {
        Cell Cell(int Row, int Column);

        void set_Style(object Style);
    }

    [ComImport, Guid("88fa5b85-d412-445b-98cf-0152b9b5bf52")]
    public interface Cell
    {
        Range Range { get; }
    }

    [ComImport, Guid("da627e76-8ff8-4965-aafd-a46b34fb77c5")]
    public interface Sections : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("fe32eb6c-1d79-492e-a1e4-b6f80f4fadd4")]
    public interface Section
    {
        HeadersFooters Headers { get; }
    }

    [ComImport, Guid("4dd7b468-0569-46d4-8648-adac208f86dd")]
    public interface HeadersFooters
    {
        HeaderFooter this[WdHeaderFooterIndex Index] { get; }
    }

    [ComImport, Guid("46659127-937c-4f73-8944-c81fc51e13bb")]
    public interface HeaderFooter
    {
        Range Range { get; }
    }

    [ComImport, Guid("ce3decb5-3e0e-4ebb-8f88-4ec8a543536d")]
    public interface Shapes
    {
        Shape AddSmartArt(SmartArtLayout Layout, float Left, float Top, float Width, float Height);
    }

    [ComImport, Guid("75e2d90f-1db2-4412-ad10-79625fd1acaf")]
    public interface Shape
    {
        WrapFormat WrapFormat { get; }

        LineFormat Line { get; }

        FillFormat Fill { get; }

        SmartArt SmartArt { get; }
    }

    [ComImport, Guid("20651a04-b079-4983-8bb8-f0329a5c6e14")]
    public interface WrapFormat
    {
        WdWrapType Type { get; set; }
    }

    [ComImport, Guid("3442a63b-1801-44b1-b448-3bda5468b3a4")]
    public interface LineFormat
    {
        float Weight { get; set; }
    }

    [ComImport, Guid("de1cfecd-2508-4580-a055-c071526dc3af")]
    public interface FillFormat
    {
        ColorFormat ForeColor { get; }

        MsoTriState Visible { get; set; }

        void Solid();
    }

    [ComImport, Guid("98315134-8fbe-41a3-bc51-86dbe5e5ff2c")]
    public interface ColorFormat
    {
        int RGB { get; set; }
    }

    [ComImport, Guid("174c95b3-95ea-42b5-a275-02011b79f2cc")]
    public interface InlineShapes : IEnumerable
    {
        InlineShape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Range);
    }

    [ComImport, Guid("aa00ed65-4d32-4be8-9075-2887edfa2983")]
    public interface InlineShape
    {
        WdInlineShapeType Type { get; }

        float Width { get; set; }

        float Height { get; set; }

        Range Range { get; }
    }

    [ComImport, Guid("1cfe72fa-09ac-48a3-b3ec-917ebd8573d7")]
    public interface Range
    {
        int Start { get; set; }

        int End { get; set; }

        string Text { get; set; }

        Paragraphs Paragraphs { get; }

        RangeInformation Information { get; }

        Font Font { get; }

        ParagraphFormat ParagraphFormat { get; }

        Find Find { get; }

        void Collapse(WdCollapseDirection Direction);

        void InsertParagraphAfter();

        void Paste();

        void Select();
    }

    /// <summary>Range.Information[type]: what Word tells about the range, such as its position.</summary>
    [ComImport, Guid("b109de15-2293-4322-847d-22ced5f6883b")]
    public interface RangeInformation
    {
        object this[WdInformation Type] { get; }
    }

    [ComImport, Guid("0aacd988-7a71-400e-aee8-1ccac3541c22")]
    public interface Font
    {
        string Name { get; set; }

        float Size { get; set; }

        int Bold { get; set; }

        int Italic { get; set; }

        WdUnderline Underline { get; set; }

        WdColor Color { get; set; }
    }

    [ComImport, Guid("4f1b3ff4-aca1-4a13-ae81-98983572d9cc")]
    public interface ParagraphFormat
    {
        WdParagraphAlignment Alignment { get; set; }

        int KeepTogether { get; set; }

        Borders Borders { get; }

        float SpaceBefore { get; set; }

        float SpaceAfter { get; set; }

        WdLineSpacing LineSpacingRule { get; set; }

        float LineSpacing { get; set; }

        float CharacterUnitFirstLineIndent { get; set; }
    }

    [ComImport, Guid("d3477709-be55-48ea-b178-2e43562c526f")]
    public interface Borders
    {
        Border this[WdBorderType Index] { get; }
    }

    [ComImport, Guid("cbca834b-9b05-47a8-8f8b-1dad78a2236e")]
    public interface Border
    {
        WdLineStyle LineStyle { get; set; }
    }

    [ComImport, Guid("0af890d0-e838-4775-8ce3-7c4b3352aed8")]
    public interface Find
    {
        string Text { get; set; }

        WdFindWrap Wrap { get; set; }

        Replacement Replacement { get; }

        void ClearFormatting();

        bool Execute([Optional] ref object FindText, [Optional] ref object MatchCase, [Optional] ref object MatchWholeWord,
            [Optional] ref object MatchWildcards, [Optional] ref object MatchSoundsLike, [Optional] ref object MatchAllWordForms,
            [Optional] ref object Forward, [Optional] ref object Wrap, [Optional] ref object Format, [Optional] ref object ReplaceWith,
            [Optional] ref object Replace, [Optional] ref object MatchKashida, [Optional] ref object MatchDiacritics,
            [Optional] ref object MatchAlefHamza, [Optional] ref object MatchControl);
    }

    [ComImport, Guid("b08f7e5f-52a6-4a17-beda-789dcec47722")]
    public interface Replacement
    {
        string Text { get; set; }

        void ClearFormatting();
    }

    [ComImport, Guid("47cf37f6-e6be-446e-a96b-7d036701b044")]
    public interface Selection
    {
        Range Range { get; }

        string Text { get; set; }

        Font Font { get; }

        ParagraphFormat ParagraphFormat { get; }

        void TypeText(string Text);

        void TypeParagraph();
    }

    [ComImport, Guid("ca5ed12a-b062-4b85-8412-f93602305f5d")]
    public interface Styles
    {
        Style this[object Index] { get; }
    }

    [ComImport, Guid("3aba6e95-58c2-40e5-a108-c05e63e105e9")]
    public interface Style
    {
        string NameLocal { get; }

        Font Font { get; }

        ParagraphFormat ParagraphFormat { get; }
    }

    [ComImport, Guid("d7dd0090-9d94-4319-8ede-c88f17aaf784")]
    public interface ListTemplates
    {
        ListTemplate Add(object OutlineNumbered);
    }

    [ComImport, Guid("b661b356-a089-42cc-bb4e-db1317e15418")]
    public interface ListTemplate
    {
        ListLevels ListLevels { get; }
    }

    [ComImport, Guid("1f371c48-3d10-4623-8348-fb647da44d92")]
    public interface ListLevels
    {
        ListLevel this[int Index] { get; }
    }

    [ComImport, Guid("b90ba6e1-b332-41a3-be4d-5c823d890b78")]
    public interface ListLevel
    {
        string NumberFormat { get; set; }

        WdListNumberStyle NumberStyle { get; set; }

        WdTrailingCharacter TrailingCharacter { get; set; }

        string LinkedStyle { get; set; }
    }

    /// <summary>A stand-in Word for a program to hand the add-in: no document is open.</summary>
    public class ApplicationClass : Application
    {
        public Application Application => this;

        /// <summary>
        /// With no document open, Word's ActiveDocument raises a COM error; this stub returns null
        /// instead.
        /// </summary>
        public Document ActiveDocument => null;

        /// <summary>
        /// Word returns a live object here, with Count 0 when nothing is open, and likewise for
        /// Options, UndoRecord and SmartArtLayouts. This stub returns null for each, so any member
        /// access on them throws NullReferenceException.
        /// </summary>
        public Documents Documents => null;

        public Selection Selection => null;

        public SmartArtLayouts SmartArtLayouts => null;

        public Options Options => null;

        public UndoRecord UndoRecord => null;

        /// <summary>
        /// Word converts lines to points at 12 points a line, so 2 lines give 24. This stub throws
        /// NotSupportedException for every input.
        /// </summary>
        public float LinesToPoints(float Lines)
        {
            throw new NotSupportedException();
        }
    }
}
