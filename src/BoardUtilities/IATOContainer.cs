using System.Collections.Generic;

namespace BoardUtilities
{
    /// <summary>
    /// A screen object that holds tuners.
    /// </summary>
    public interface IATOContainer
    {
        bool IsActive { get; }
        IEnumerable<ITunerState> Tuners { get; }
    }
}
