/*
 * Excel defined-name interface, called through IDispatch by dispatch ID: a name can be read or
 * renamed, its Value text read or set, its referenced range fetched, and the name deleted.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Excel {
  [Guid("000208B9-0000-0000-C000-000000000046")]
  [ComImport]
  [TypeIdentifier]
  [DefaultMember("_Default")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface Name {
    string Value {
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [DispId(6)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(6)]
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      set; }
    /// <summary>
    /// Read-only, since no setter is declared: the referenced Range can be fetched but not
    /// reassigned here.
    /// </summary>
    Range RefersToRange {
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [DispId(1160)]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }
    /// <summary>
    /// Both accessors marshal the name as a BSTR under dispatch ID 110.
    /// </summary>
    string Name {
      [DispId(110)]
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [return: MarshalAs(UnmanagedType.BStr)]
      get;
      [DispId(110)]
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [param: MarshalAs(UnmanagedType.BStr)]
      [param: In]
      set; }
    [DispId(117)]
    [MethodImpl(MethodImplOptions.PreserveSig)]
    void Delete();
  }
}
