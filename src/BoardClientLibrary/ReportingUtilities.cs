using BoardSharedStructures;
using BoardUtilities;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace BoardClientLibrary
{
    public static partial class ReportingUtilities
    {
        /// <summary>
        /// Keeps in a picture of a Word document the XAML of the control it shows.
        /// </summary>
        public static void SetOfficeImageField(Word.InlineShape shape, string xaml)
        {
            shape.AlternativeText = xaml;
        }

        /// <summary>
        /// Keeps in a picture of a slide the XAML of the control it shows.
        /// </summary>
        public static void SetOfficeImageField(PowerPoint.Shape shape, string xaml)
        {
            shape.AlternativeText = xaml;
        }

        /// <summary>
        /// Places the three cells of a print header; the left one shows the title.
        /// </summary>
        public static void SetHeaderDefaultsValues(TemplateCellContent left, TemplateCellContent center, TemplateCellContent right)
        {
            SetDefaultsValues(left, TemplateCellPositionEnum.Header_Left, "@Title");
            SetDefaultsValues(center, TemplateCellPositionEnum.Header_Center, string.Empty);
            SetDefaultsValues(right, TemplateCellPositionEnum.Header_Right, string.Empty);
        }

        /// <summary>
        /// Places the three cells of a print footer; the right one shows the page number.
        /// </summary>
        public static void SetFooterDefaultsValues(TemplateCellContent left, TemplateCellContent center, TemplateCellContent right)
        {
            SetDefaultsValues(left, TemplateCellPositionEnum.Footer_Left, string.Empty);
            SetDefaultsValues(center, TemplateCellPositionEnum.Footer_Center, string.Empty);
            SetDefaultsValues(right, TemplateCellPositionEnum.Footer_Right, "@PageNumber");
        }

        private static void SetDefaultsValues(TemplateCellContent cell, TemplateCellPositionEnum position, string text)
        {
            cell.TemplateCellPosition = position;
            cell.CellTextContent = text;
        }

        public static OfficeVersion FindOfficeVersion(OfficeApplication application)
        {
            return BoardClientUtils.FindOfficeVersion(application);
        }
    }
}
