using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A selection whose members follow another selection (a relative time selection).
    /// </summary>
    [Serializable]
    public class DynamicUserSelection : UserSelection
    {
    }
}
