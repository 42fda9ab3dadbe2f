namespace BoardClientLibrary.Valet
{
    /// <summary>
    /// Used by the merging dialog, represents a cube.
    /// </summary>
    public class CubeClass
    {
       
        #region Constructor

        /// <summary>
        /// Creates a new instance of the <see cref="CubeClass"/> class.
        /// </summary>
        public CubeClass()
        {
            this.MergeType = MergeTypeEnum.None;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the cube will be included or not.
        /// </summary>
        public bool Include { get; set; }

        /// <summary>
        /// Gets or sets the name of the cube.
        /// </summary>
        public string CubeName { get; set; }

        /// <summary>
        /// Gets or sets the merging type.
        /// </summary>
        public MergeTypeEnum MergeType { get; set; }

        #endregion
    }
}
