// Stand-in for Actipro's ActiproSoftware.Windows.Controls.Ribbon.Themes.RibbonCommonDictionary (resource keys;
// the brushes are in Themes/Generic.xaml) and ActiproSoftware.Windows.Themes (ThemeManager, CommonThemeName).
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Ribbon.Themes
{
    /// <summary>
    /// Keys of the ribbon's shared brushes.
    /// </summary>
    public static class RibbonCommonDictionary
    {
        public static readonly ComponentResourceKey ScreenTipBackgroundBrushKey = new ComponentResourceKey(typeof(RibbonCommonDictionary), "ScreenTipBackgroundBrushKey");
        public static readonly ComponentResourceKey ScreenTipBorderBrushKey = new ComponentResourceKey(typeof(RibbonCommonDictionary), "ScreenTipBorderBrushKey");
        public static readonly ComponentResourceKey RibbonControlLabelForegroundBrushKey = new ComponentResourceKey(typeof(RibbonCommonDictionary), "RibbonControlLabelForegroundBrushKey");
    }
}

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>
    /// Names of the built-in themes.
    /// </summary>
    public enum CommonThemeName
    {
        Office2007Blue,
        Office2010Blue,
        DarkTeal
    }

    /// <summary>
    /// The application's current theme, and the theme of an element's subtree.
    /// </summary>
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.RegisterAttached("Theme", typeof(string), typeof(ThemeManager),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Name of the application's theme; null until one is chosen.
        /// </summary>
        public static string CurrentTheme { get; set; }

        public static void SetTheme(DependencyObject obj, string themeName)
        {
            obj.SetValue(ThemeProperty, themeName);
        }
    }
}
