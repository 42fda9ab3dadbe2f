/*
 * Excel custom-properties collection, bound late through IDispatch: callers walk it with foreach
 * or add a named property holding any VARIANT value.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Excel {
  [Guid("00024452-0000-0000-C000-000000000046")]
  [TypeIdentifier]
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [DefaultMember("_Default")]
  public interface CustomProperties {
    /// <summary>
    /// Dispatch ID -4 is the standard new-enumerator member; the custom marshaler wraps the
    /// returned COM enumerator as a .NET IEnumerator.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    IEnumerator GetEnumerator();
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [DispId(181)]
    [return: MarshalAs(UnmanagedType.Interface)]
    CustomProperty Add([MarshalAs(UnmanagedType.BStr)] [In] string Name, [MarshalAs(UnmanagedType.Struct)] [In] object Value);
  }
}
