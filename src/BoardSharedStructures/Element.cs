/*
 * Holds one serializable member of an entity: its index, code and description as given, plus a
 * text that joins the code and description.
 */
using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A member of an entity.
    /// </summary>
    [Serializable]
    public class Element
    {
        public Element(int idx, string code, string description)
        {
            Idx = idx;
            Code = code;
            Description = description;
        }

        public int Idx { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }

        public string CodeAndDesc
        {
            // Code "A1" and description "North" give "A1 North"; a null part becomes empty text,
            // so the space stays.
            get { return Code + " " + Description; }
        }
    }
}
