using System;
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
        /// The screen the designer shows.
        /// </summary>
        Screen OwnerScreen { get; }

        /// <summary>
        /// Raised once every control that was asked to notify (InitializeChildrenForDesignerRenderedNotification) has drawn itself.
        /// </summary>
        event EventHandler DesignerRendered;

        void InitializeChildrenForDesignerRenderedNotification();

        /// <summary>
        /// Marks every layout as drawn, so that DesignerRendered does not wait for them.
        /// </summary>
        void MarkAllLayoutsAsRendered();

        /// <summary>
        /// Draws the screen on its template (mask).
        /// </summary>
        void ApplyScreenTemplate();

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
