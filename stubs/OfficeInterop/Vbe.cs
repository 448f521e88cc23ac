// Stand-in for the Microsoft.Vbe.Interop interop assembly, which the host supplies: only the
// types and members the add-in calls, written from its callers.
using System.Runtime.InteropServices;

namespace Microsoft.Vbe.Interop
{
    public enum vbext_ComponentType
    {
        vbext_ct_StdModule
    }

    [ComImport, Guid("e42fe40b-a6f6-4eaa-a19f-c2d760910719")]
    public interface VBProject
    {
        VBComponents VBComponents { get; }
    }

    [ComImport, Guid("894039aa-cda5-4882-b788-b09214496601")]
    public interface VBComponents
    {
        VBComponent Add(vbext_ComponentType ComponentType);

        void Remove(VBComponent VBComponent);
    }

    [ComImport, Guid("f0541185-cfbb-4c73-8762-e6b71e9f4721")]
    public interface VBComponent
    {
        CodeModule CodeModule { get; }
    }

    [ComImport, Guid("8bfd8087-cd6d-4484-9ce1-4bd3f92b02b8")]
    public interface CodeModule
    {
        void AddFromString(string String);
    }
}
