/*
 * Converts WPF brushes into HTML color strings, written as #RRGGBB, or #AARRGGBB when alpha is
 * requested. It also picks black or white as a contrasting color. A solid brush gives its own
 * color, and a gradient brush gives the color of stop ceil(n/2)−1; for example, 3 or 4 stops both
 * use index 1. Converted strings are cached per brush instance and alpha flag in a concurrent
 * dictionary until ClearStringCache is called.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Media;

namespace BoardToolbox.Controls
{
	public class HtmlUtils
	{
		//As colors specified in XAML and in code are all solid colors, caching the parsed conversion and returning an already existing string
		//speeds up a lot the conversion (-75% !) but also reduces memories allocations
		static readonly ConcurrentDictionary<Tuple<Brush, bool>, string> BrushToHtmlStringCache = new ConcurrentDictionary<Tuple<Brush, bool>, string>();

		public static string MobileBrushToHtmlString(Brush brush)
		{
			if (brush == null || brush.IsTransparent())
				return null;
			else
				return BrushToHtmlString(brush, null, true);
		}

		public static string BrushToHtmlString(Brush brush, string defaultValue, bool useAlpha = false)
		{
			string result = defaultValue;
			if (brush != null)
			{
				// Brushes are DependencyObjects, which compare by reference, so each brush
				// instance has its own cache entry. If a brush's color changes later, it keeps its
				// old string until the cache is cleared.
				if (!BrushToHtmlStringCache.TryGetValue(Tuple.Create(brush, useAlpha), out result))
				{
					var scb = brush as SolidColorBrush;
					if (scb != null)
						result = BrushToHtmlString(scb.Color, useAlpha);
					else if (brush is GradientBrush && ((GradientBrush) brush).GradientStops.Count > 0)
						result =
							BrushToHtmlString(
								((GradientBrush) brush).GradientStops[
									System.Math.Max(
										(int)System.Math.Ceiling(((GradientBrush) brush).GradientStops.Count/2.0) - 1, 0)].Color,
								useAlpha);

					// Brushes that are neither solid nor gradient cache null, and the final ??
					// returns the caller's default for them.
					BrushToHtmlStringCache.TryAdd(Tuple.Create(brush, useAlpha), result);
				}
			}

			return result ?? defaultValue;
		}

        private static string BrushToHtmlString(Color color, bool useAlpha)
        {
            // For example, A=128, R=255, G=0, B=16 gives "#80FF0010" with alpha and "#FF0010"
            // without it.
            return string.Format("#{0}{1:X2}{2:X2}{3:X2}", useAlpha ? string.Format("{0:X2}", color.A) : string.Empty, color.R, color.G, color.B);		
		}

		public static void ClearStringCache()
		{
			BrushToHtmlStringCache.Clear();
		}

		public static string ContrastColor(Brush brush)
		{
			return BrushToHtmlString(ContrastBrush(brush), null, true);
		}

		public static Brush ContrastBrush(Brush brush)
		{
			return IsBright(brush) ? Brushes.Black : Brushes.White;
		}

		public static bool IsBright(Brush brush)
		{
			var color = Colors.White;
			var scb = brush as SolidColorBrush;
			if (scb != null)
				color = scb.Color;
			else if (brush is GradientBrush && ((GradientBrush)brush).GradientStops.Count > 0)
				color =
					((GradientBrush) brush).GradientStops[
						System.Math.Max((int)System.Math.Ceiling(((GradientBrush) brush).GradientStops.Count/2.0) - 1, 0)].
						Color;

			// Weighted luminance, with green counting most. Pure yellow gives d ≈ 0.114, so it is
			// bright and gets black. Mid gray (128) gives d ≈ 0.498, which is also bright. A null
			// or unsupported brush is treated as white.
			var d = 1.0 - (0.299*color.R + 0.587*color.G + 0.114*color.B)/255;
			return d < 0.5;
			// Counting the perceptive luminance - human eye favors green color...      
		}
	}
}
