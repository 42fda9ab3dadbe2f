// Stands in for the Microsoft PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): the interfaces
// and enums that the library calls and that its own declarations
// (src/Microsoft.Office.Interop.PowerPoint) lack, with only the members it calls.
// PowerPointApplication implements them in memory.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface Application : _Application
    {
    }

    public interface Collection
    {
    }

    public interface Presentations
    {
        Presentation Add(MsoTriState WithWindow);

        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    public interface Presentation : _Presentation
    {
    }

    public interface PrintOptions
    {
        MsoTriState PrintInBackground { get; set; }
    }

    public interface Slides
    {
        int Count { get; }

        Slide Add(int Index, PpSlideLayout Layout);
    }

    public interface Slide
    {
        Shapes Shapes { get; }

        NotesPage NotesPage { get; }

        PpSlideLayout Layout { get; set; }
    }

    public interface NotesPage
    {
        Shapes Shapes { get; }
    }

    public interface Shapes
    {
        Shape Title { get; }

        /// <summary>The shape at a 1-based position.</summary>
        Shape this[object Index] { get; }

        /// <summary>Adds what the clipboard holds: a picture or a text.</summary>
        ShapeRange Paste();
    }

    public interface ShapeRange
    {
        Shape this[object Index] { get; }
    }

    public interface Shape
    {
        TextFrame TextFrame { get; }

        float Left { get; set; }

        float Top { get; set; }

        float Width { get; set; }

        float Height { get; set; }

        string AlternativeText { get; set; }
    }

    public enum PpSlideLayout
    {
        ppLayoutTitle = 1,
        ppLayoutText = 2,
        ppLayoutObject = 16
    }

    public enum PpWindowState
    {
        ppWindowMinimized = 2
    }

    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11
    }
}
