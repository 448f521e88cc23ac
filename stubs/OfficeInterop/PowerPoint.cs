// Stand-in for the Microsoft.Office.Interop.PowerPoint interop assembly, which the host supplies:
// only the types and members the add-in calls, written from its callers.
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// 0 and 1 here; PowerPoint has ppSelectionShapes 2 and ppSelectionText 3, so int casts differ.
    /// </summary>
    public enum PpSelectionType
    {
        ppSelectionShapes,
        ppSelectionText
    }

    public enum PpSlideLayout
    {
        /// <summary>
        /// 0 here; PowerPoint's ppLayoutText is 2.
        /// </summary>
        ppLayoutText
    }

    [ComImport, Guid("47c07fb7-537e-430e-a0cd-cbe114c56b65")]
    public interface Application
    {
        DocumentWindow ActiveWindow { get; }

        Presentation ActivePresentation { get; }

        SmartArtLayouts SmartArtLayouts { get; }
    }

    [ComImport, Guid("5526ab24-9472-428f-8159-46efcf459e08")]
    public interface DocumentWindow
    {
        View View { get; }

        Selection Selection { get; }
    }

    [ComImport, Guid("30a5820e-1f91-49bc-9a74-9ead8eca89b2")]
    public interface View
    {
        object Slide { get; }
    }

    [ComImport, Guid("c4cb2755-d892-475a-8515-17936904e002")]
    public interface Selection
    {
        PpSelectionType Type { get; }

        TextRange TextRange { get; }

        TextRange2 TextRange2 { get; }

        ShapeRange ShapeRange { get; }

        SlideRange SlideRange { get; }
    }

    [ComImport, Guid("957d3cd9-cad7-4957-a17d-9b660c20b591")]
    public interface SlideRange
    {
        int SlideNumber { get; }
    }

    [ComImport, Guid("a600b8b1-111c-4fc9-afe5-62f209157fa9")]
    public interface Presentation
    {
        string FullName { get; }

        Slides Slides { get; }
    }

    [ComImport, Guid("00f266bd-36f9-4e29-a49e-f190f7757542")]
    public interface Slides : IEnumerable
    {
        int Count { get; }

        Slide this[object Index] { get; }

        Slide Add(int Index, PpSlideLayout Layout);
    }

    [ComImport, Guid("c65241ba-03b8-4a74-8a2e-2a5fda233bbd")]
    public interface Slide
    {
        Shapes Shapes { get; }

        ShapeRange Background { get; }

        MsoTriState FollowMasterBackground { get; set; }
    }

    [ComImport, Guid("8f91b1bf-3fca-415d-8c0b-e922e4aec816")]
    public interface Shapes : IEnumerable
    {
        int Count { get; }

        Shape this[object Index] { get; }

        Shape AddSmartArt(SmartArtLayout Layout, float Left, float Top, float Width, float Height);

        Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height);

        Shape AddTable(int NumRows, int NumColumns, float Left, float Top, float Width, float Height);

        Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height);
    }

    [ComImport, Guid("fd2250ac-d0c8-41b4-9d0d-c03debef0486")]
    public interface ShapeRange
    {
        Shape this[object Index] { get; }

        FillFormat Fill { get; }
    }

    [ComImport, Guid("8876dbe9-47b0-4bc0-882a-d67e2f52aa32")]
    public interface Shape
    {
        float Left { get; set; }

        float Top { get; set; }

        float Width { get; set; }

        float Height { get; set; }

        LineFormat Line { get; }

        SmartArt SmartArt { get; }

        MsoTriState HasTextFrame { get; }

        TextFrame TextFrame { get; }

        Table Table { get; }
    }

    [ComImport, Guid("15cf07e0-6842-4177-81d8-e129d6a821c6")]
    public interface LineFormat
    {
        float Weight { get; set; }
    }

    [ComImport, Guid("5b4563e0-47dc-4c0b-93f8-9b31ed585c60")]
    public interface FillFormat
    {
        ColorFormat ForeColor { get; }
    }

    [ComImport, Guid("927072bb-4bb9-40a6-9da9-67d67ac41378")]
    public interface ColorFormat
    {
        int RGB { get; set; }
    }

    [ComImport, Guid("0350385d-a924-4cdf-9317-cf539b07725e")]
    public interface TextFrame
    {
        TextRange TextRange { get; }
    }

    [ComImport, Guid("c6a96434-7bc2-4df8-af7c-8a08a0ecf5f7")]
    public interface TextRange
    {
        string Text { get; set; }

        Font Font { get; }

        TextRange Paste();
    }

    [ComImport, Guid("dc048568-c8ad-4f68-92cc-bb97b40ce9ad")]
    public interface Font
    {
        string Name { get; set; }

        float Size { get; set; }

        MsoTriState Bold { get; set; }

        MsoTriState Italic { get; set; }

        MsoTriState Underline { get; set; }

        ColorFormat Color { get; }
    }

    [ComImport, Guid("8678e0b5-a76b-46ca-9ea3-98acd8107d13")]
    public interface Table
    {
        Cell Cell(int Row, int Column);
    }

    [ComImport, Guid("f0c30b87-c807-4845-abb7-a72e1d0badfb")]
    public interface Cell
    {
        Shape Shape { get; }
    }

    /// <summary>A stand-in PowerPoint for a program to hand the add-in: nothing is open.</summary>
    public class ApplicationClass : Application
    {
        /// <summary>
        /// This and ActivePresentation give null here; PowerPoint throws a COMException when no
        /// window or presentation is open.
        /// </summary>
        public DocumentWindow ActiveWindow => null;

        public Presentation ActivePresentation => null;

        /// <summary>
        /// Null in this stub; PowerPoint always gives its SmartArt layout collection.
        /// </summary>
        public SmartArtLayouts SmartArtLayouts => null;
    }
}
