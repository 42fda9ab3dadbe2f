using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace BoardSharedStructures
{
    /// <summary>
    /// The surface of a screen that holds and places its controls.
    /// </summary>
    public interface IBoardPageDesigner : BoardBaseClasses.IBoardConfigurableControl
    {
        /// <summary>
        /// The controls placed directly on the screen.
        /// </summary>
        IList Children { get; }

        /// <summary>
        /// The controls of the screen, at any depth.
        /// </summary>
        IEnumerable<object> AllChildren { get; }

        /// <summary>
        /// The canvas the controls are placed on.
        /// </summary>
        FrameworkElement TrueCanvas { get; }

        Point GetPosition(UIElement control);
        void SetPosition(UIElement control, Point position);

        /// <summary>
        /// Raised once every control waited for (see InitializeChildrenForDesignerRenderedNotification) has rendered its layout.
        /// </summary>
        event System.EventHandler DesignerRendered;

        /// <summary>
        /// Starts waiting for the controls whose layouts are marked as not rendered.
        /// </summary>
        void InitializeChildrenForDesignerRenderedNotification();

        /// <summary>
        /// Marks the layouts of all the controls (or of those on a database) as to be rendered again.
        /// </summary>
        void MarkAllLayoutsAsNotRendered();
        void MarkAllLayoutsAsNotRendered(string database);

        /// <summary>
        /// Puts the controls in (and back from) the state in which they are printed.
        /// </summary>
        void PrepareForPrinting();
        void PrintingCompleted();
    }
}
