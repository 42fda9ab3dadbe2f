/*
 * Holds the members selected on one entity as a serializable list of element indices, with the
 * selection mode, the pager action clicked and the pager period. The constructors chain down to
 * the one taking an index and a mode, and Create builds a selection from a plain list of indices.
 * The list is created on first read, so ElementsList never returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardSharedStructures
{
    /// <summary>
    /// The members selected on one entity, as a select or as a pager.
    /// </summary>
    [Serializable]
    public class UserSelection
    {
        /// <summary>
        /// Stays null until ElementsList is read; setting it to null makes the next read create a
        /// new empty list.
        /// </summary>
        private List<UserSelectionElement> _elementsList;

        public UserSelection()
        {
        }

        public UserSelection(int entityIdx)
        {
            EntityIdx = entityIdx;
        }

        public UserSelection(int entityIdx, UserSelectionMode mode)
        {
            EntityIdx = entityIdx;
            Mode = mode;
        }

        public UserSelection(Entity entity, UserSelectionMode mode)
            : this(entity.Idx, mode)
        {
        }

        /// <summary>
        /// Wraps each index in a UserSelectionElement, keeping their order: for example, [3, 7]
        /// gives two elements with ElementIdx 3 and 7. elementsIdx must not be null, because LINQ's
        /// Select throws on a null source.
        /// </summary>
        public static UserSelection Create(int entityIdx, UserSelectionMode mode, PagerActionEnum clicked, List<int> elementsIdx)
        {
            return new UserSelection(entityIdx, mode)
                   {
                       Clicked = clicked,
                       ElementsList = elementsIdx.Select(idx => new UserSelectionElement(idx)).ToList()
                   };
        }

        public int EntityIdx { get; set; }
        public UserSelectionMode Mode { get; set; }

        public List<UserSelectionElement> ElementsList
        {
            get { return _elementsList ?? (_elementsList = new List<UserSelectionElement>()); }
            set { _elementsList = value; }
        }

        public bool HasElements
        {
            // Reading this property creates the empty list when none has been set yet.
            get { return ElementsList.Count > 0; }
        }

        /// <summary>
        /// True for a pager without the "All" choice: it always shows one member.
        /// </summary>
        public bool PagerNoAll { get; set; }

        public PagerActionEnum Clicked { get; set; }
        public DynabarPeriodOptionsEnum PagerPeriod { get; set; }
    }
}
