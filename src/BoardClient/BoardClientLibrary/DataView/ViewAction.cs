/*
 * Plain data holders: ColorCoding pairs text and background brushes for grid cells, and
 * ActionValues carries a layout flag with a navigation URL, screen id and core procedure.
 */
using System;

namespace BoardClientLibrary
{
    #region Color in grid
    public class ColorCoding
    {
        public System.Windows.Media.Brush TextColor;
        public System.Windows.Media.Brush BackColor;

        public ColorCoding(System.Windows.Media.Brush textColor, System.Windows.Media.Brush backColor)

        {
            TextColor = textColor;
            BackColor = backColor;
        }
    }

    #endregion // color in grid

    public class ActionValues
    {
        public bool IsActionValueLayout { get; set; }
        public String NavigateUrl { get; set; }
        public Guid ScreenId { get; set; }
        public Procedures.CoreProcedure CoreProcedure { get; set; }
    }

}
