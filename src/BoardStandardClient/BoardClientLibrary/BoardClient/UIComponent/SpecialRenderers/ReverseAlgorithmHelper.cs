/*
 * Groups a target block id, a list of block ids and two algorithm strings, one as given and one
 * processed.
 */
using System;
using System.Collections.Generic;

namespace BoardClientLibrary
{
    public sealed class ReverseAlgorithmHelper
    {


        public Guid TargetBlock { get; set; }

        List<Guid> _algorithmBlocks;
        /// <summary>
        /// Created empty on first read.
        /// </summary>
        public List<Guid> AlgorithmBlocks { get { return _algorithmBlocks ?? (_algorithmBlocks = new List<Guid>()); } set { _algorithmBlocks = value; } }


        public string OriginalAlgorithm { get; set; }

        public string ProcessedAlgorithm { get; set; }
    }
}
