using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The settings of the control that shows a layout.
    /// </summary>
    [Serializable]
    public class ControlConfigurationProperties
    {
    }

    /// <summary>
    /// The settings of a data view that an export keeps: wrapped text in its columns and in its headings.
    /// </summary>
    public interface IDataViewConfigurationProperties
    {
        bool WrapTextColumns { get; }
        bool WrapHeaders { get; }
    }
}
