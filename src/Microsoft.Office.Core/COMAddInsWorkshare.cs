/*
 * Enumerable COM collection of add-ins; Item has dispatch ID 0, the default member, taking a
 * by-ref VARIANT index and returning a COMAddIn.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Core {
  [Guid("000C0339-0000-0000-C000-000000000046")]
  [TypeIdentifier]
  [ComImport]
  [DefaultMember("Item")]
  public interface COMAddIns : _IMsoDispObj, IEnumerable {
    [DispId(0)]
    [return: MarshalAs(UnmanagedType.Interface)]
    COMAddIn Item([In] [MarshalAs(UnmanagedType.Struct)] ref object Index);
  }
}
