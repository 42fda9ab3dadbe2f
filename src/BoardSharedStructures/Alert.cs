using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// An alert of a block: values from the threshold up are shown in the colour ("#RRGGBB" or a colour name).
    /// </summary>
    [Serializable]
    public class Alert
    {
        public double Threshold { get; set; }
        public string Color { get; set; }
    }
}
