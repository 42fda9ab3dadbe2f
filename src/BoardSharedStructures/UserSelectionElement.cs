/*
 * Wraps the index of one selected member; the Element constructor copies only element.Idx, and the
 * parameterless one leaves ElementIdx at 0.
 */
using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A selected member, by index.
    /// </summary>
    [Serializable]
    public class UserSelectionElement
    {
        public UserSelectionElement()
        {
        }

        public UserSelectionElement(int elementIdx)
        {
            ElementIdx = elementIdx;
        }

        public UserSelectionElement(Element element)
            : this(element.Idx)
        {
        }

        public int ElementIdx { get; set; }
    }
}
