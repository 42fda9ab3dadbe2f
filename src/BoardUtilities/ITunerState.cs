using BoardSharedStructures;

namespace BoardUtilities
{
    /// <summary>
    /// The member a tuner is set to.
    /// </summary>
    public interface ITunerState
    {
        bool IsSet { get; }
        Entity SelectedEntity { get; }
        int SelectedEntityIdx { get; }
        int SelectedElement { get; }
        string DataBaseName { get; }
        bool IsEnabled { get; set; }
    }
}
