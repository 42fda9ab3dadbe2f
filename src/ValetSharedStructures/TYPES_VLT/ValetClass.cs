using System;
using System.Collections.Generic;

namespace ValetSharedStructures.TYPES_VLT
{
    /// <summary>
    /// A source read by Valet: what was found in it and its values.
    /// </summary>
    [Serializable]
    public class ValetClass
    {
        public ValetParamsClass Params { get; set; }

        /// <summary>
        /// The values of each column by ColID, one per record.
        /// </summary>
        public Dictionary<int, string[]> Values { get; set; }
    }
}
