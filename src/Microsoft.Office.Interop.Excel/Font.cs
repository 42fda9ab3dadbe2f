/*
 * Excel font interface called through IDispatch; reading or writing Color passes a VARIANT under
 * dispatch ID 99, so the colour arrives and leaves as object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Microsoft.Office.Interop.Excel {
  [ComImport]
  [Guid("0002084D-0000-0000-C000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [TypeIdentifier]
  public interface Font {
    object Color {
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [DispId(99)]
      [return: MarshalAs(UnmanagedType.Struct)]
      get;
      [MethodImpl(MethodImplOptions.PreserveSig)]
      [DispId(99)]
      [param: In]
      [param: MarshalAs(UnmanagedType.Struct)]
      set; }
  }
}
