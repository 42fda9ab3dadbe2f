/*
 * Serializable wrapper for a jagged string array, where Cols reads the first row's length and so
 * throws on an empty array.
 */
using System;

namespace BoardClientLibrary
{
    [Serializable]
    public class FormulaEngineStore
    {
        private readonly string[][] m_Array;

        public string[][] Array
        {
            get { return m_Array; }
        }

        public int Cols { get { return m_Array[0].Length; } }
        public int Rows { get { return m_Array.Length; } }

        public FormulaEngineStore(string[][] arr)
        {
            m_Array = arr;
        }
    }
}
