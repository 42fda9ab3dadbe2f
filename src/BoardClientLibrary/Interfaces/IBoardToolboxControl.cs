using System;

namespace BoardClientLibrary
{
    /// <summary>
    /// A control of the toolbox placed on a screen.
    /// </summary>
    public interface IBoardToolboxControl
    {
        /// <summary>
        /// The Guid of the screen the control lies on.
        /// </summary>
        Guid OwnerScreen { get; }

        /// <summary>
        /// Puts the control in (and back from) the state in which it is printed.
        /// </summary>
        void PrepareForPrinting();
        void PrintingCompleted();
    }
}
