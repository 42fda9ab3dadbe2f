/*
 * Excel collection of defined names, bound through IDispatch: Count gives its size, GetEnumerator
 * lets foreach visit each Name, and Add creates a Name from up to eleven VARIANT arguments.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Excel {
  [Guid("000208B8-0000-0000-C000-000000000046")]
  [ComImport]
  [TypeIdentifier]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [DefaultMember("_Default")]
  public interface Names {
    /// <summary>
    /// Read-only count under dispatch ID 118; no setter is declared.
    /// </summary>
    int Count {
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [DispId(118)]
      get; }
    /// <summary>
    /// Same enumeration binding as CustomProperties: dispatch ID -4, with the custom marshaler
    /// wrapping the COM enumerator as an IEnumerator.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    IEnumerator GetEnumerator();
    /// <summary>
    /// Every argument is marked Optional and marshaled as a VARIANT, so a caller can pass only
    /// some, for example just Name and RefersTo, and leave the rest out.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [DispId(181)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Name Add([Optional] [MarshalAs(UnmanagedType.Struct)] [In] object Name, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object RefersTo, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object Visible, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object MacroType, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object ShortcutKey, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object Category, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object NameLocal, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object RefersToLocal, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object CategoryLocal, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object RefersToR1C1, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object RefersToR1C1Local);
  }
}
