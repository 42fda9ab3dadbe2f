using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// A block (a column) of a layout.
    /// </summary>
    [Serializable]
    public class Block
    {
        [NonSerialized]
        private DataDictionary _dataDictionary;
        private List<Alert> _firstAlert;
        private List<UserSelection> _referTo;
        private List<int> _totalByIdxs;

        public Guid ID { get; set; }

        /// <summary>
        /// The layout the block belongs to.
        /// </summary>
        public CoreLayout CoreLayout { get; set; }

        public virtual BlockTypes BlockType
        {
            get { return BlockTypes.Cube; }
        }

        public bool IsEntityBlock
        {
            get { return BlockType == BlockTypes.Entity; }
        }

        public bool IsDataBlock
        {
            get { return BlockType == BlockTypes.Cube; }
        }

        public bool IsRankingBlock
        {
            get { return BlockType == BlockTypes.Ranking; }
        }

        public bool IsExpressionBlock
        {
            get { return BlockType == BlockTypes.Expression; }
        }

        public bool IsAlgorithmBlock
        {
            get { return BlockType == BlockTypes.Algorithm; }
        }

        public string Letter { get; set; }
        public string Label { get; set; }

        /// <summary>
        /// The header shown for the block.
        /// </summary>
        public string Heading { get; set; }

        public bool Hidden { get; set; }

        /// <summary>
        /// True when the block ends with a column totalling its columns by column entity.
        /// </summary>
        public bool RowTotal { get; set; }

        /// <summary>
        /// True when data entry is enabled on the block.
        /// </summary>
        public bool AllowChanges { get; set; }

        public AlertTypeEnum AlertType { get; set; }

        /// <summary>
        /// The block whose values set the alert colour of this one.
        /// </summary>
        public Guid AlertByBlockID { get; set; }

        /// <summary>
        /// The alerts of the block, by ascending threshold.
        /// </summary>
        public List<Alert> FirstAlert
        {
            get { return _firstAlert ?? (_firstAlert = new List<Alert>()); }
            set { _firstAlert = value; }
        }

        /// <summary>
        /// The entities of the block's references (Refer To); null where it has none, with the member each refers to.
        /// </summary>
        public int? ReferA { get; set; }
        public int? ReferB { get; set; }
        public int? ReferC { get; set; }
        public int ReferElemAIdx { get; set; }
        public int ReferElemBIdx { get; set; }
        public int ReferElemCIdx { get; set; }

        public bool ReferAIsSet
        {
            get { return ReferA != null; }
        }

        public bool ReferBIsSet
        {
            get { return ReferB != null; }
        }

        public bool ReferCIsSet
        {
            get { return ReferC != null; }
        }

        /// <summary>
        /// The selections of the block.
        /// </summary>
        public List<UserSelection> ReferTo
        {
            get { return _referTo ?? (_referTo = new List<UserSelection>()); }
            set { _referTo = value; }
        }

        public bool PreviousYear { get; set; }
        public BlockFunction Function { get; set; }

        public List<int> TotalByIdxs
        {
            get { return _totalByIdxs ?? (_totalByIdxs = new List<int>()); }
            set { _totalByIdxs = value; }
        }

        public bool IsDetailByEnabled { get; set; }
        public int DecDigits { get; set; }

        protected DataDictionary DataDictionary
        {
            get { return _dataDictionary; }
        }

        /// <summary>
        /// Sets the data dictionary of the layout's database, which resolves the block's entities.
        /// </summary>
        public void SetDataDictionary(DataDictionary dataDictionary)
        {
            _dataDictionary = dataDictionary;
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
