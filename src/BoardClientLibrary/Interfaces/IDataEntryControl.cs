using System;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardClientLibrary
{
    /// <summary>
    /// A screen control where the user enters data.
    /// </summary>
    public interface IDataEntryControl
    {
        Guid ID { get; }

        /// <summary>
        /// The screen the control is on.
        /// </summary>
        Screen OwnerScreenObj { get; }

        /// <summary>
        /// The ATO container the control is in, or null.
        /// </summary>
        IATOContainer GetMyATOContainer();
    }
}
