using System.Collections.Generic;
using BoardUtilities;

namespace BoardSharedStructures
{
    public static class GenericSpreadMetaData
    {
        /// <summary>
        /// A copy of the layout that shows the entity by row, filtered by the members drilled from.
        /// As a new layer the entity takes the place of the entities by row; otherwise it is added to them.
        /// </summary>
        public static Layout ModifyLayoutForDrilldown(List<LayoutEntityByPage> entitiesByPage, Layout layout, int entityIdx, bool asNewLayer = true)
        {
            var drilled = Cloner.Clone(layout);
            var coreLayout = drilled.CoreLayout;
            foreach (var entityByPage in entitiesByPage)
            {
                coreLayout.ByRowIdx.Remove(entityByPage.EntityIdx);
                coreLayout.ByColIdx.Remove(entityByPage.EntityIdx);
                coreLayout.EntitiesByPage.RemoveAll(e => e.EntityIdx == entityByPage.EntityIdx);
                coreLayout.EntitiesByPage.Add(entityByPage);
            }

            if (asNewLayer)
            {
                coreLayout.ByRowIdx.Clear();
            }

            coreLayout.ByColIdx.Remove(entityIdx);
            if (!coreLayout.ByRowIdx.Contains(entityIdx))
            {
                coreLayout.ByRowIdx.Add(entityIdx);
            }
            return drilled;
        }
    }
}
