using System;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// The layout of a data view.
    /// </summary>
    [Serializable]
    public class DataViewLayout : Layout
    {
        /// <summary>
        /// The row formatter of the data view, kept with the layout; null for none.
        /// </summary>
        public SelectedRowFormatter EntityBasedRowFormatterForSerialization { get; set; }

        /// <summary>
        /// Takes a copy of the query and the settings of another layout, to show its drill-down in a data view.
        /// </summary>
        public Layout FillFromLayoutForDrill(Layout layout)
        {
            CoreLayout = Cloner.Clone(layout.CoreLayout);
            DrillDownActions = layout.DrillDownActions;
            VisibilityParameterCubeId = layout.VisibilityParameterCubeId;
            OpacityParameterCubeId = layout.OpacityParameterCubeId;
            EnabledParameterCubeId = layout.EnabledParameterCubeId;
            IsVisibilityInverse = layout.IsVisibilityInverse;
            IsEnabledInverse = layout.IsEnabledInverse;
            IsOpacityInverse = layout.IsOpacityInverse;
            return this;
        }
    }
}
