/*
 * Lazily keeps the entities that are Compliant, plus the entity with Idx 8 if it is Enabled.
 */
using BoardSharedStructures;
using System.Collections.Generic;
using System.Linq;

namespace BoardClientLibrary.Extensions
{
    public static class EntityExtensions
    {
        public static IEnumerable<Entity> CalendarEntities(this IReadOnlyCollection<Entity> allTemporalEntities)
        {
            return allTemporalEntities.Where(entity => entity.Compliant || (entity.Idx == 8 && entity.Enabled));
        }
    }
}
