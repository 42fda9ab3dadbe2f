/*
 * Holds one new row's values: a list of axis values and a string-keyed table of cube values.
 */
using System.Collections.Generic;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardClientLibrary
{
    public sealed class NewRowWrapper
    {
        private List<NewRowValue> _axis;

        private GenericSerializableHashtable<string, NewRowValue> _cubeValues;
        /// <summary>
        /// Both getters create an empty collection on first read, so assigning null yields a fresh
        /// empty one next time.
        /// </summary>
        public GenericSerializableHashtable<string, NewRowValue> CubeValues { get { return _cubeValues ?? (_cubeValues = new GenericSerializableHashtable<string, NewRowValue>()); } set { _cubeValues = value; } }
        public List<NewRowValue> Axis { get { return _axis ?? (_axis = new List<NewRowValue>()); } set { _axis = value; } }
    }
}
