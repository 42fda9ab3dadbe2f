using System;
using System.ComponentModel;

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

        /// <summary>
        /// The text of the Description attribute of an enum value; the name of the value when it has none.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }
    }
}
