using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace BoardSharedStructures
{
    /// <summary>
    /// The surface of a screen that holds and places its controls.
    /// </summary>
    public interface IBoardPageDesigner
    {
        /// <summary>
        /// The controls placed directly on the screen.
        /// </summary>
        IEnumerable Children { get; }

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
    }
}
