using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A layout shown in an Excel sheet with the number that places it: 0 for the sheet's layout,
    /// the 1-based row drilled from for a drill-down.
    /// </summary>
    [Serializable]
    public class GuidLayout
    {
        public GuidLayout(Layout layout, int id = 0)
        {
            Layout = layout;
            ID = id;
        }

        public Layout Layout { get; set; }
        public int ID { get; set; }
    }
}
