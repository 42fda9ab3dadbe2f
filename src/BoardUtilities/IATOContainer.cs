using System.Collections.Generic;

namespace BoardUtilities
{
    /// <summary>
    /// A screen object that holds tuners.
    /// </summary>
    public interface IATOContainer
    {
        System.Guid ID { get; }

        bool IsActive { get; set; }

        /// <summary>
        /// The controls inside the container, at any depth.
        /// </summary>
        IEnumerable<object> AllChildren { get; }

        IEnumerable<ITunerState> Tuners { get; }
    }
}
