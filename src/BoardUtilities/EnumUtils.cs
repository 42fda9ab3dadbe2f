using System;

namespace BoardUtilities
{
    public static class EnumUtils
    {
        /// <summary>
        /// The text of the BoardString attribute of an enum value; the name of the value when it has none.
        /// </summary>
        public static string GetBoardString(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (BoardStringAttribute)Attribute.GetCustomAttribute(field, typeof(BoardStringAttribute));
            return attribute == null ? value.ToString() : attribute.Text;
        }
    }
}
