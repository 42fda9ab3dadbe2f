using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A value of a row being added in data entry.
    /// </summary>
    [Serializable]
    public class NewRowValue
    {
    }
}
