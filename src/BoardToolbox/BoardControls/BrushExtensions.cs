using System.Linq;
using System.Windows.Media;

// In the global namespace: HtmlUtils (BoardToolbox.Controls) and LayoutUtilities (BoardClientLibrary) both call it
// without a using of a common namespace.
/// <summary>
/// Extensions of the WPF brushes.
/// </summary>
public static class BrushExtensions
{
    /// <summary>
    /// True when the brush paints nothing: no brush, a brush with no opacity, or only fully transparent colours.
    /// </summary>
    public static bool IsTransparent(this Brush brush)
    {
        if (brush == null || brush.Opacity == 0)
            return true;
        var scb = brush as SolidColorBrush;
        if (scb != null)
            return scb.Color.A == 0;
        var gb = brush as GradientBrush;
        return gb != null && gb.GradientStops.All(s => s.Color.A == 0);
    }
}
