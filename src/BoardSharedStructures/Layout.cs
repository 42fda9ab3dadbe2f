using System;
using System.Collections.Generic;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// The layout of a toolbox control: its query (CoreLayout) and the settings of the control that shows it.
    /// </summary>
    [Serializable]
    public class Layout
    {
        private CoreLayout _coreLayout;
        private Dictionary<int, object> _drillDownActions;

        public CoreLayout CoreLayout
        {
            get { return _coreLayout ?? (_coreLayout = new CoreLayout()); }
            set { _coreLayout = value; }
        }

        /// <summary>
        /// The drill-down action of each drill level.
        /// </summary>
        public Dictionary<int, object> DrillDownActions
        {
            get { return _drillDownActions ?? (_drillDownActions = new Dictionary<int, object>()); }
            set { _drillDownActions = value; }
        }

        /// <summary>
        /// The settings of the control that shows the layout; null when it has none.
        /// </summary>
        public ControlConfigurationProperties ConfigurationProperties { get; set; }

        public Guid VisibilityParameterCubeId { get; set; }
        public Guid OpacityParameterCubeId { get; set; }
        public Guid EnabledParameterCubeId { get; set; }
        public bool IsVisibilityInverse { get; set; }
        public bool IsEnabledInverse { get; set; }
        public bool IsOpacityInverse { get; set; }

        /// <summary>
        /// This layout (or, when copy is true, a copy of it) with no hidden block.
        /// </summary>
        public Layout GetLayoutWithAllBlocksVisible(bool copy)
        {
            var layout = copy ? Cloner.Clone(this) : this;
            foreach (var block in layout.CoreLayout.Blocks.Values)
            {
                block.Hidden = false;
            }
            return layout;
        }

        /// <summary>
        /// The checks of the kind of control that shows the layout, on its number of entities by row and by column.
        /// </summary>
        public virtual LayoutContainer CheckSpecificLayoutConsistency(int rowEntities, int colEntities, DataDictionary dataDictionary)
        {
            return new LayoutContainer(LayoutStatus.Executable, string.Empty);
        }
    }
}
