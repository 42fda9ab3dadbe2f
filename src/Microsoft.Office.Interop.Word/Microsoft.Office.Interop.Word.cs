/*
 * Declares managed views of Word COM interfaces and two Word enums so C# code can edit Word
 * documents through automation. Documents creates or opens documents. Range is the central type:
 * it reaches its Tables, Cells and Fields, is repositioned with SetRange, End, Collapse and EndOf,
 * and takes content through Text, InsertBefore, InsertAfter, Paste and InsertBreak. Tables lead to
 * Rows, Columns and Cells, and Table and Cell return to a Range through their default Range
 * property. Most optional arguments are ref object VARIANTs, so omitted ones reach Word as missing
 * values, and the enums are boxed into those objects for Collapse and InsertBreak.
 */
namespace Microsoft.Office.Interop.Word
{
    #pragma warning disable 108
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using Microsoft.Win32 ;
    using Microsoft.Office.Interop.Word;
    using Microsoft.Office.Core;

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002094E-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Range")]
    public partial interface Cell
    {

        /// <summary>
        /// DispId 0 together with DefaultMember("Range") makes this range the cell's default value,
        /// which COM clients receive when they ask the cell itself for its value.
        /// </summary>
        Microsoft.Office.Interop.Word.Range Range { [System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002094A-0000-0000-C000-000000000046")]
    public partial interface Cells : System.Collections.IEnumerable
    {

        /// <summary>
        /// Takes an int position. Word collections count from 1, so Cells[1] is the first cell.
        /// </summary>
        Microsoft.Office.Interop.Word.Cell this[[System.Runtime.InteropServices.InAttribute()] int Index] { [System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002094F-0000-0000-C000-000000000046")]
    public partial interface Column
    {

        /// <summary>
        /// Resizes this column to fit its content. It returns nothing, so no new width is reported
        /// back.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(202)]
        void AutoFit();
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002094B-0000-0000-C000-000000000046")]
    public partial interface Columns : System.Collections.IEnumerable
    {

        /// <summary>
        /// Positions count from 1, as with Cells.
        /// </summary>
        Microsoft.Office.Interop.Word.Column this[[System.Runtime.InteropServices.InAttribute()] int Index] { [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002096C-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    public partial interface Documents : System.Collections.IEnumerable
    {

        /// <summary>
        /// All four arguments are optional ref object VARIANTs. C# lets callers of ComImport
        /// methods omit them and drop the ref keyword, and each omitted one is sent as a missing
        /// value so Word applies its own default.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(14)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Document Add([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Template, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object NewTemplate, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object DocumentType, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Visible);
        /// <summary>
        /// FileName is the only parameter without Optional, so it must be supplied; the other
        /// fifteen may be omitted. Every argument is an object VARIANT, so paths, passwords, flags
        /// and format codes are all boxed. For example, ReadOnly: true sends a boxed bool.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Document Open([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object FileName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object ConfirmConversions, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object ReadOnly, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object AddToRecentFiles, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object PasswordDocument, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object PasswordTemplate, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Revert, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object WritePasswordDocument, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object WritePasswordTemplate, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Format, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Encoding, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Visible, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object OpenAndRepair, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object DocumentDirection, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object NoEncodingDialog, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object XMLTransform);
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002092F-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Code")]
    public partial interface Field
    {

        /// <summary>
        /// Default member with get and set. The field code is exposed as a Range, so its text is
        /// read through Range.Text, and assigning passes a Range interface rather than a string.
        /// </summary>
        Microsoft.Office.Interop.Word.Range Code { [System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; [System.Runtime.InteropServices.DispIdAttribute(0)]
        [param: System.Runtime.InteropServices.In()]
        [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        set; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("00020930-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    public partial interface Fields : System.Collections.IEnumerable
    {

        /// <summary>
        /// DispId -4 is COM's DISPID_NEWENUM. The custom marshaler wraps Word's IEnumVARIANT as an
        /// IEnumerator, which is what lets foreach walk the fields. Each element arrives as object
        /// and needs a cast to Field.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomM" +
            "arshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Range is required and says where the new field goes. Type, Text and PreserveFormatting
        /// are optional VARIANTs, so each is boxed to object before the call. The created Field is
        /// returned.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(105)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Field Add([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] Microsoft.Office.Interop.Word.Range Range, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Text, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object PreserveFormatting);
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("000209A8-0000-0000-C000-000000000046")]
    public partial interface InlineShape
    {

        /// <summary>
        /// Read and written as a BSTR under the same DispId 131.
        /// </summary>
        string AlternativeText { [System.Runtime.InteropServices.DispIdAttribute(131)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get; [System.Runtime.InteropServices.DispIdAttribute(131)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("000209A9-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    public partial interface InlineShapes : System.Collections.IEnumerable
    {

        /// <summary>
        /// FileName is a required BSTR, while LinkToFile, SaveWithDocument and Range are optional
        /// VARIANTs. The target range is therefore passed boxed as object, unlike Fields.Add, which
        /// takes a typed Range.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.InlineShape AddPicture([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object LinkToFile, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object SaveWithDocument, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Range);
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("000209B7-0000-0000-C000-000000000046")]
    public partial interface Options
    {

        /// <summary>
        /// Getter and setter share DispId 42; the value is a plain bool.
        /// </summary>
        bool AllowFastSave { [System.Runtime.InteropServices.DispIdAttribute(42)]
            get; [System.Runtime.InteropServices.DispIdAttribute(42)]
            [param: System.Runtime.InteropServices.In()]
            set; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("00020971-0000-0000-C000-000000000046")]
    public partial interface PageSetup
    {

        /// <summary>
        /// Switches orientation relative to its current state, so two calls restore the original.
        /// No parameter names a target orientation.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(201)]
        void TogglePortrait();
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002095E-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Text")]
    public partial interface Range
    {

        /// <summary>
        /// Default member. Setting Text replaces everything the range covers, whereas InsertBefore
        /// and InsertAfter add text at one end.
        /// </summary>
        string Text { [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get; [System.Runtime.InteropServices.DispIdAttribute(0)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set; }

        /// <summary>
        /// Character position where the range stops. Writing it moves only the end, while SetRange
        /// moves both ends: a range covering 10 to 20 with End set to 15 then covers 10 to 15.
        /// </summary>
        int End { [System.Runtime.InteropServices.DispIdAttribute(4)]
            get; [System.Runtime.InteropServices.DispIdAttribute(4)]
            [param: System.Runtime.InteropServices.In()]
            set; }

        /// <summary>
        /// Tables inside this range, indexed from 1 through Tables.
        /// </summary>
        Microsoft.Office.Interop.Word.Tables Tables { [System.Runtime.InteropServices.DispIdAttribute(50)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Cells inside this range.
        /// </summary>
        Microsoft.Office.Interop.Word.Cells Cells { [System.Runtime.InteropServices.DispIdAttribute(57)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Fields inside this range; new fields are created through Fields.Add.
        /// </summary>
        Microsoft.Office.Interop.Word.Fields Fields { [System.Runtime.InteropServices.DispIdAttribute(64)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// The Word application that owns this range, reachable from any range.
        /// </summary>
        Microsoft.Office.Interop.Word.Application Application { [System.Runtime.InteropServices.DispIdAttribute(1000)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Declared as an explicit SpecialName accessor instead of a property, so C# code calls
        /// get_Style() directly. The result is an untyped object VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.InteropServices.DispIdAttribute(151)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object get_Style();

        /// <summary>
        /// Setter counterpart sharing DispId 151. The value goes by ref as a VARIANT, so it is
        /// boxed first, for example object s = styleName; set_Style(ref s).
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        [System.Runtime.InteropServices.DispIdAttribute(151)]
        void set_Style([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object prop);

        /// <summary>
        /// Repositions both ends in one call using character positions. For example, SetRange(5, 5)
        /// leaves an empty range at position 5.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(100)]
        void SetRange([System.Runtime.InteropServices.In()] int Start, [System.Runtime.InteropServices.In()] int End);

        /// <summary>
        /// Shrinks the range to one point. Direction takes a boxed WdCollapseDirection, and if it
        /// is omitted Word receives a missing value and picks the direction itself.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(101)]
        void Collapse([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Direction);

        /// <summary>
        /// Adds text at the start of the range, which grows to include it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(102)]
        void InsertBefore([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);

        /// <summary>
        /// Adds text at the end of the range, which grows to include it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(104)]
        void InsertAfter([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);

        /// <summary>
        /// Moves or extends the range to the end of a Unit; both arguments are optional VARIANTs.
        /// The int result reports how far the range moved.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(108)]
        int EndOf([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Unit, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Extend);

        /// <summary>
        /// Inserts pasted content at this range and returns nothing, unlike PowerPoint's
        /// TextRange.Paste.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(121)]
        void Paste();

        /// <summary>
        /// Type takes a boxed WdBreakType. For example, object t = WdBreakType.wdPageBreak sends 7.
        /// If Type is omitted, Word receives a missing value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(122)]
        void InsertBreak([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Type);
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("00020950-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Range")]
    public partial interface Row
    {

        /// <summary>
        /// Declared as int rather than bool, so callers pass an integer value.
        /// </summary>
        int HeadingFormat { [System.Runtime.InteropServices.DispIdAttribute(5)]
            get; [System.Runtime.InteropServices.DispIdAttribute(5)]
            [param: System.Runtime.InteropServices.In()]
            set; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002094C-0000-0000-C000-000000000046")]
    public partial interface Rows : System.Collections.IEnumerable
    {

        /// <summary>
        /// Row positions count from 1.
        /// </summary>
        Microsoft.Office.Interop.Word.Row this[[System.Runtime.InteropServices.In()] int Index] { [System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002092D-0000-0000-C000-000000000046")]
    public partial interface Styles : System.Collections.IEnumerable
    {

        /// <summary>
        /// Index is an object VARIANT rather than an int, so a style can be looked up by position
        /// or by name string.
        /// </summary>
        Microsoft.Office.Interop.Word.Style this[[System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Index] { [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("00020951-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Range")]
    public partial interface Table
    {

        /// <summary>
        /// Default member, as on Cell, leading from a table back to its Range.
        /// </summary>
        Microsoft.Office.Interop.Word.Range Range { [System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Columns of this table, indexed from 1 through Columns.
        /// </summary>
        Microsoft.Office.Interop.Word.Columns Columns { [System.Runtime.InteropServices.DispIdAttribute(100)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Rows of this table, indexed from 1 through Rows.
        /// </summary>
        Microsoft.Office.Interop.Word.Rows Rows { [System.Runtime.InteropServices.DispIdAttribute(101)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Plain bool getter and setter sharing DispId 109.
        /// </summary>
        bool AllowPageBreaks { [System.Runtime.InteropServices.DispIdAttribute(109)]
            get; [System.Runtime.InteropServices.DispIdAttribute(109)]
            [param: System.Runtime.InteropServices.In()]
            set; }

        /// <summary>
        /// Read and written as a BSTR.
        /// </summary>
        string ID { [System.Runtime.InteropServices.DispIdAttribute(119)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get; [System.Runtime.InteropServices.DispIdAttribute(119)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("0002094D-0000-0000-C000-000000000046")]
    public partial interface Tables : System.Collections.IEnumerable
    {

        /// <summary>
        /// Tables[1] is the first table of the range this collection came from.
        /// </summary>
        Microsoft.Office.Interop.Word.Table this[[System.Runtime.InteropServices.In()] int Index] { [System.Runtime.InteropServices.DispIdAttribute(0)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("00020966-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Value")]
    public partial interface Variable
    {

        /// <summary>
        /// Has only a getter, so a variable's name is fixed once Variables.Add creates it.
        /// </summary>
        string Name { [System.Runtime.InteropServices.DispIdAttribute(1)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get; }

        /// <summary>
        /// Default member for get and set, matching DefaultMember("Value").
        /// </summary>
        string Value { [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get; [System.Runtime.InteropServices.DispIdAttribute(0)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("00020965-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMember("Item")]
    public partial interface Variables : System.Collections.IEnumerable
    {

        /// <summary>
        /// Same DISPID_NEWENUM enumeration as Fields.GetEnumerator; elements arrive as object and
        /// are cast to Variable.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomM" +
            "arshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// Name is a required BSTR and Value an optional VARIANT. For example, object v = text;
        /// Add(name, ref v) creates the variable and returns it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Variable Add([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object Value);
    }

    /// <summary>
    /// TypeIdentifier with a scope GUID and the full enum name makes the runtime treat this enum as
    /// Word's own. InsertBreak receives these numbers, so the values must stay as declared. No
    /// member is 0 or 1, so default(WdBreakType) names no break.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdBreakType")]
    public enum WdBreakType
    {

        /// <summary>
        /// The four section breaks take values 2 to 5.
        /// </summary>
        wdSectionBreakNextPage = 2,

        wdSectionBreakContinuous = 3,

        wdSectionBreakEvenPage = 4,

        wdSectionBreakOddPage = 5,

        /// <summary>
        /// Line, page and column breaks follow from 6 to 8.
        /// </summary>
        wdLineBreak = 6,

        wdPageBreak = 7,

        wdColumnBreak = 8,

        /// <summary>
        /// The two line-break variants that clear wrapping on one side take 9 and 10.
        /// </summary>
        wdLineBreakClearLeft = 9,

        wdLineBreakClearRight = 10,

        wdTextWrappingBreak = 11,
    }

    /// <summary>
    /// Marked for type equivalence the same way as WdBreakType, and passed boxed to Range.Collapse.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("00020905-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Word.WdCollapseDirection")]
    public enum WdCollapseDirection
    {

        /// <summary>
        /// Start is 1 and End is 0, the reverse of declaration order. So
        /// default(WdCollapseDirection), like an uninitialised field, equals wdCollapseEnd.
        /// </summary>
        wdCollapseStart = 1,

        /// <summary>
        /// Boxing this value for Collapse, for example object d =
        /// WdCollapseDirection.wdCollapseEnd, sends 0.
        /// </summary>
        wdCollapseEnd = 0,
    }
}
