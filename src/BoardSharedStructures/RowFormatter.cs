using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// A row formatter saved on the server: the background of the rows of some members of an entity.
    /// </summary>
    [Serializable]
    public class RowFormatter
    {
        private Dictionary<string, string> _backgrounds;

        public int EntityIdx { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The background colour (#RRGGBB) of a row, by the code of its member.
        /// </summary>
        public Dictionary<string, string> Backgrounds
        {
            get { return _backgrounds ?? (_backgrounds = new Dictionary<string, string>()); }
            set { _backgrounds = value; }
        }
    }
}
