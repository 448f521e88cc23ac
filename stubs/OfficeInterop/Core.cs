// Stand-in for the Microsoft.Office.Core interop assembly (office.dll), which the host supplies:
// only the types and members the add-in calls, written from its callers.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>
    /// The members are 0, 1 and 2 here; in office.dll msoTrue is -1, msoFalse 0 and msoCTrue 1, so
    /// casts to or from int differ.
    /// </summary>
    public enum MsoTriState
    {
        msoTrue,
        msoFalse,
        msoCTrue
    }

    public enum MsoTextOrientation
    {
        msoTextOrientationHorizontal
    }

    public enum MsoSmartArtNodePosition
    {
        msoSmartArtNodeBelow
    }

    public enum MsoSmartArtNodeType
    {
        msoSmartArtNodeTypeDefault
    }

    [ComImport, Guid("fa20177c-bbe2-4302-a6a4-bfbfa3d9e69b")]
    public interface SmartArtLayouts : IEnumerable
    {
    }

    [ComImport, Guid("276e523b-557c-4783-a680-b5ddfe5a734d")]
    public interface SmartArtLayout
    {
        string Name { get; }
    }

    [ComImport, Guid("64e13561-df13-4fe2-95e1-bcda48267828")]
    public interface SmartArt
    {
        SmartArtNodes Nodes { get; }
    }

    [ComImport, Guid("0e2bbdd4-2fba-4b70-a971-54e0cf1625cf")]
    public interface SmartArtNodes
    {
        int Count { get; }

        SmartArtNode this[object Index] { get; }

        SmartArtNode Add();
    }

    [ComImport, Guid("0555fbcd-11f5-411a-9261-5ded67bfb4a9")]
    public interface SmartArtNode
    {
        TextFrame2 TextFrame2 { get; }

        SmartArtNode AddNode(MsoSmartArtNodePosition Position, MsoSmartArtNodeType Type);

        void Delete();
    }

    [ComImport, Guid("ee01cfbf-bcb5-402e-b6a5-e1fb81c37cae")]
    public interface TextFrame2
    {
        TextRange2 TextRange { get; }
    }

    [ComImport, Guid("e3885d8a-a07d-44c4-885c-6f2387bc74db")]
    public interface TextRange2
    {
        string Text { get; set; }
    }

    [ComImport, Guid("d7c61d09-6ca5-4d64-b3ab-ac5be030d0d0")]
    public interface CommandBars
    {
        void ExecuteMso(string idMso);
    }
}
