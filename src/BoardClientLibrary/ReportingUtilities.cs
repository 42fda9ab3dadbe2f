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

        public static OfficeVersion FindOfficeVersion(OfficeApplication application)
        {
            return BoardClientUtils.FindOfficeVersion(application);
        }
    }
}
