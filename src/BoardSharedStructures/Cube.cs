using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// A cube of a database.
    /// </summary>
    [Serializable]
    public class Cube
    {
        /// <summary>
        /// The name of the cube.
        /// </summary>
        public string Extended { get; set; }

        private List<int> _entities;

        /// <summary>
        /// The entities the cube is dimensioned by.
        /// </summary>
        public List<int> Entities
        {
            get { return _entities ?? (_entities = new List<int>()); }
            set { _entities = value; }
        }

        public DataTypeEnum DataType { get; set; }

        /// <summary>
        /// The file extension of the BLOBs of the cube (".pdf", ...).
        /// </summary>
        public string BLOBExtension { get; set; }

        /// <summary>
        /// True when the cube holds files (BLOBs).
        /// </summary>
        public bool IsBinary()
        {
            return DataType >= DataTypeEnum.RichText;
        }
    }
}
