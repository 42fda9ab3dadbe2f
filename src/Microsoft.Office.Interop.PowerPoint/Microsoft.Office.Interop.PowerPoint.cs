/*
 * Declares managed views of PowerPoint COM interfaces so C# code can drive PowerPoint through
 * automation. _Application leads to Presentations and COMAddIns and controls window state and
 * visibility. _Presentation exposes Slides, Tags and PrintOptions, plus operations to apply a
 * template, print, save and close. TextFrame leads to a TextRange, whose Text can be read or
 * replaced and into which content can be pasted. Each interface carries ComImport, TypeIdentifier
 * and a GUID, so the runtime treats it as the same type as the PowerPoint interface with that
 * GUID. No state is kept here; every property read or method call goes to the COM object behind
 * the reference.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    #pragma warning disable 108
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using Microsoft.Win32 ;
    using Microsoft.Office.Interop.PowerPoint;
    using Microsoft.Office.Core;

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("91493484-5A91-11CF-8700-00AA0060263B")]
    public partial interface TextFrame
    {

        /// <summary>
        /// Read-only, so a frame's text is reached through this range rather than assigned to the
        /// frame. The DispId is the dispatch identifier PowerPoint knows the member by, so it must
        /// stay as it is.
        /// </summary>
        Microsoft.Office.Interop.PowerPoint.TextRange TextRange { [System.Runtime.InteropServices.DispIdAttribute(2004)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("914934B9-5A91-11CF-8700-00AA0060263B")]
    public partial interface Tags : Microsoft.Office.Interop.PowerPoint.Collection, System.Collections.IEnumerable
    {

        /// <summary>
        /// Looks a tag up by name; the name goes out and the value comes back as a BSTR. DispId 0
        /// is COM's default-value member, which lets the lookup work as an indexer.
        /// </summary>
        string this[[System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name] { [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get; }

        /// <summary>
        /// Stores a name and value pair and returns nothing, so a caller reads the value back
        /// through the indexer above with the same Name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2003)]
        void Add([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value);
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("9149348F-5A91-11CF-8700-00AA0060263B")]
    [System.Reflection.DefaultMemberAttribute("Text")]
    public partial interface TextRange : Microsoft.Office.Interop.PowerPoint.Collection, System.Collections.IEnumerable
    {

        /// <summary>
        /// Default member for both get and set, matching DefaultMember("Text") on the interface.
        /// Assigning replaces the text of the range, and both directions pass through BSTR
        /// conversion.
        /// </summary>
        string Text { [System.Runtime.InteropServices.DispIdAttribute(0)]
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get; [System.Runtime.InteropServices.DispIdAttribute(0)]
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set; }

        /// <summary>
        /// Returns a TextRange for the pasted content. Its DispId 2029 does not clash with
        /// _Application.WindowState's 2029, because dispatch identifiers are scoped to their own
        /// interface.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2029)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Interop.PowerPoint.TextRange Paste();
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("91493442-5A91-11CF-8700-00AA0060263B")]
    [System.Reflection.DefaultMemberAttribute("Name")]
    public partial interface _Application
    {

        /// <summary>
        /// Entry point to the application's open presentations.
        /// </summary>
        Microsoft.Office.Interop.PowerPoint.Presentations Presentations { [System.Runtime.InteropServices.DispIdAttribute(2001)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        [System.Runtime.InteropServices.DispIdAttribute(2021)]
        void Quit();

        /// <summary>
        /// Getter and setter share DispId 2029 because COM treats a property's get and put as one
        /// dispatch member, told apart by invoke kind.
        /// </summary>
        Microsoft.Office.Interop.PowerPoint.PpWindowState WindowState { [System.Runtime.InteropServices.DispIdAttribute(2029)]
            get; [System.Runtime.InteropServices.DispIdAttribute(2029)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set; }

        /// <summary>
        /// Typed as MsoTriState rather than bool, so callers pass an Office tri-state value such as
        /// msoTrue instead of true.
        /// </summary>
        Microsoft.Office.Core.MsoTriState Visible { [System.Runtime.InteropServices.DispIdAttribute(2030)]
            get; [System.Runtime.InteropServices.DispIdAttribute(2030)]
            [param: System.Runtime.InteropServices.InAttribute()]
            set; }

        Microsoft.Office.Core.COMAddIns COMAddIns { [System.Runtime.InteropServices.DispIdAttribute(2035)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }
    }

    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.GuidAttribute("9149349D-5A91-11CF-8700-00AA0060263B")]
    public partial interface _Presentation
    {

        /// <summary>
        /// Takes the template's file path as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2007)]
        void ApplyTemplate([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);

        Microsoft.Office.Interop.PowerPoint.Slides Slides { [System.Runtime.InteropServices.DispIdAttribute(2011)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Tag set of the whole presentation; lookups and Add work as described on the Tags
        /// interface.
        /// </summary>
        Microsoft.Office.Interop.PowerPoint.Tags Tags { [System.Runtime.InteropServices.DispIdAttribute(2018)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        Microsoft.Office.Interop.PowerPoint.PrintOptions PrintOptions { [System.Runtime.InteropServices.DispIdAttribute(2033)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Every parameter is optional, and C# writes the defaults shown into each call that omits
        /// them, so PowerPoint always receives all five arguments. For example, PrintOut(Copies: 2)
        /// also sends From = -1, To = -1 and Collate cast from -99.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2034)]
        void PrintOut([System.Runtime.InteropServices.InAttribute()] int From = -1, [System.Runtime.InteropServices.InAttribute()] int To = -1, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string PrintToFile = "", [System.Runtime.InteropServices.InAttribute()] int Copies = 0, [System.Runtime.InteropServices.InAttribute()] Microsoft.Office.Core.MsoTriState Collate = ((Microsoft.Office.Core.MsoTriState)(-99)));

        /// <summary>
        /// Writes to the presentation's current file; SaveAs below takes the target path
        /// explicitly.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2035)]
        void Save();

        /// <summary>
        /// Only FileName is required. An omitted FileFormat is sent as ppSaveAsDefault and an
        /// omitted EmbedTrueTypeFonts as msoTriStateMixed, both fixed into the caller at compile
        /// time.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2036)]
        void SaveAs([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.InAttribute()] Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType FileFormat = Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, [System.Runtime.InteropServices.InAttribute()] Microsoft.Office.Core.MsoTriState EmbedTrueTypeFonts = Microsoft.Office.Core.MsoTriState.msoTriStateMixed);

        /// <summary>
        /// Takes no save argument, so changes that should be kept are written with Save or SaveAs
        /// before this call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2039)]
        void Close();
    }
}
