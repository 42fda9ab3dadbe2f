using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A cell position: 1-based row and column.
    /// </summary>
    [Serializable]
    public class IntPoint
    {
        public IntPoint(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; set; }

        public int Col { get; set; }
    }
}
