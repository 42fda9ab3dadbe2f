/*
 * Declares the Office COM add-in interface by its GUID; its Object property uses dispatch ID 7 and
 * passes values as IDispatch pointers in both directions.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Core {
  [Guid("000C033A-0000-0000-C000-000000000046")]
  [ComImport]
  [TypeIdentifier]
  [DefaultMember("Description")]
  public interface COMAddIn : _IMsoDispObj {
    object Object {
      [DispId(7)]
      [return: MarshalAs(UnmanagedType.IDispatch)]
      get;
      [DispId(7)]
      [param: In]
      [param: MarshalAs(UnmanagedType.IDispatch)]
      set; }
  }
}
