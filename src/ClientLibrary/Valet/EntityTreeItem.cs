namespace BoardClientLibrary.Valet
{
    using BoardSharedStructures;

    /// <summary>
    /// Used by the Valet plugin dialogs,represents a dimension.
    /// </summary>
    public class EntityTreeItem : EntityTreeBaseItem
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="EntityTreeItem"/> class.
        /// </summary>
        public EntityTreeItem() : 
            base()
        {
            this.MergeType = MergeTypeEnum.None;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the dimension is included or not.
        /// </summary>
        public bool Include { get; set; }

        /// <summary>
        /// Gets or sets the merging type.
        /// </summary>
        public MergeTypeEnum MergeType { get; set; }
        
        #endregion
    }
}
