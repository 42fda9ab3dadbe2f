// Stands in for the Microsoft Word interop assembly (Microsoft.Office.Interop.Word): the interfaces and enums
// that the library calls and that its own declarations (src/Microsoft.Office.Interop.Word)
// lack, with only the members it calls. `new Word.Application()` gives the in-memory WordApplication.
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        int BackgroundSavingStatus { get; }

        int BackgroundPrintingStatus { get; }

        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    /// <summary>
    /// In this stub the CoClass is the in-memory OfficeStandIns.WordApplication, so `new
    /// Application()` builds that object and starts no Word. In the public interop assembly the
    /// CoClass is ApplicationClass, and the same call starts Word over COM.
    /// </summary>
    [ComImport]
    [Guid("00020970-0000-0000-C000-000000000046")]
    [CoClass(typeof(OfficeStandIns.WordApplication))]
    public interface Application : _Application
    {
        bool Visible { get; set; }

        bool ScreenUpdating { get; set; }

        Documents Documents { get; }

        Options Options { get; }

        COMAddIns COMAddIns { get; }
    }

    [ComImport]
    [Guid("0002096B-0000-0000-C000-000000000046")]
    public interface Document
    {
        /// <summary>The document's text, as a range.</summary>
        Range Content { get; }

        Variables Variables { get; }

        InlineShapes InlineShapes { get; }

        void PrintOut([Optional] ref object Background, [Optional] ref object Append, [Optional] ref object Range,
            [Optional] ref object OutputFileName, [Optional] ref object From, [Optional] ref object To, [Optional] ref object Item,
            [Optional] ref object Copies, [Optional] ref object Pages, [Optional] ref object PageType, [Optional] ref object PrintToFile,
            [Optional] ref object Collate, [Optional] ref object ActivePrinterMacGX, [Optional] ref object ManualDuplexPrint,
            [Optional] ref object PrintZoomColumn, [Optional] ref object PrintZoomRow, [Optional] ref object PrintZoomPaperWidth,
            [Optional] ref object PrintZoomPaperHeight);

        void Save();

        void SaveAs([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments,
            [Optional] ref object Password, [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword,
            [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts, [Optional] ref object SaveNativePictureFormat,
            [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding,
            [Optional] ref object AddBiDiMarks);

        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);

        void UndoClear();
    }

    public interface Style
    {
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }

    public enum WdOriginalFormat
    {
        wdOriginalDocumentFormat = 1
    }
}
