using System;

namespace BoardUtilities
{
    /// <summary>
    /// The text that Board shows for an enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class BoardStringAttribute : Attribute
    {
        public BoardStringAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
