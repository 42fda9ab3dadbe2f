using System;
using System.Collections.Generic;
using BoardUtilities;

namespace ValetSharedStructures.TYPES_VLT
{
    /// <summary>
    /// What Valet found in a source: its columns, the relations between them and the problems met.
    /// </summary>
    [Serializable]
    public class ValetParamsClass
    {
        private readonly List<string> _warnings = new List<string>();
        private readonly Dictionary<int, ValetColsParamsClass> _colsParams = new Dictionary<int, ValetColsParamsClass>();
        private readonly Dictionary<TypedPairFast<int, int>, bool> _colsLM = new Dictionary<TypedPairFast<int, int>, bool>();
        private readonly ValetDtbStandardParamsClass _valetDtbStandardParams = new ValetDtbStandardParamsClass();

        public List<string> Warnings
        {
            get { return _warnings; }
        }

        /// <summary>
        /// The index of the last record, from 0.
        /// </summary>
        public int Rmax { get; set; }

        /// <summary>
        /// The columns by ColID.
        /// </summary>
        public Dictionary<int, ValetColsParamsClass> ColsParams
        {
            get { return _colsParams; }
        }

        /// <summary>
        /// The relations between entity columns: (parent ColID, child ColID), and whether each is active.
        /// </summary>
        public Dictionary<TypedPairFast<int, int>, bool> ColsLM
        {
            get { return _colsLM; }
        }

        public ValetDtbStandardParamsClass ValetDtbStandardParams
        {
            get { return _valetDtbStandardParams; }
        }
    }

    /// <summary>
    /// How the database receives the data.
    /// </summary>
    [Serializable]
    public class ValetDtbStandardParamsClass
    {
        /// <summary>
        /// True when the data go into big-data (sparse) cubes.
        /// </summary>
        public bool BigData { get; set; }
    }
}
