/*
 * Lists three Office applications: Excel, PowerPoint and Word.
 */
namespace BoardUtilities
{
    public enum OfficeApplication
    {
        Excel,
        Powerpoint,
        Word
    }
}
