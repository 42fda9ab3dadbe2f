using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// The layout of a chart.
    /// </summary>
    [Serializable]
    public class ChartLayout : Layout
    {
        private List<Block> _chartBlocks;

        /// <summary>
        /// The blocks the chart draws.
        /// </summary>
        public List<Block> ChartBlocks
        {
            get { return _chartBlocks ?? (_chartBlocks = new List<Block>()); }
            set { _chartBlocks = value; }
        }
    }
}
