using System;
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures;

namespace LayoutAnalysis
{
    /// <summary>
    /// Works out how the cells of a layout's blocks map onto the cells of their cubes. Not thread-safe.
    /// </summary>
    public static class LayoutAnalysis
    {
        public static Dictionary<Guid, LayoutBlockParams> GetLayoutAnalysisAll(DataDictionary dataDictionary, CoreLayout layout, ClientFilters filters, List<int> traces)
        {
            return layout.Blocks.ToDictionary(b => b.Key, b => GetLayoutAnalysisBlock(dataDictionary, layout, filters, traces, b.Value));
        }

        /// <summary>
        /// A cell of a cube block is a single cell of its cube when each entity of the cube gets one member from the layout:
        /// from the entity itself or an entity below it in its tree, by row, by column, by page, in the traces
        /// (tuners and master selections) or in a select of one member.
        /// </summary>
        public static LayoutBlockParams GetLayoutAnalysisBlock(DataDictionary dataDictionary, CoreLayout layout, ClientFilters filters, List<int> traces, Block block)
        {
            var cubeBlock = block as InfocubeBlock;
            if (cubeBlock == null || cubeBlock.Cube == null)
            {
                return new LayoutBlockParams();
            }

            var fixedEntities = new HashSet<int>(layout.AllEntities.Concat(traces));
            var selections = filters == null ? new List<UserSelection>() : filters.GetSelection(layout.DatabaseName);
            fixedEntities.UnionWith(selections.Concat(layout.References).Where(s => s.ElementsList.Count == 1).Select(s => s.EntityIdx));

            bool logic = cubeBlock.Cube.Entities.Any(idx =>
                {
                    var entity = dataDictionary.GetEntity(idx);
                    return entity == null ? !fixedEntities.Contains(idx) : !entity.GetLessAggregateIdxs().Any(fixedEntities.Contains);
                });
            return new LayoutBlockParams { Logic = logic };
        }
    }
}
