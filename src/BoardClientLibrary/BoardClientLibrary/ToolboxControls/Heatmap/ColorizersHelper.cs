/*
 * Turns preset lists of colour strings into WPF GradientStopCollection objects for heatmap
 * colouring. Each list is parsed and its stops are spread evenly from offset 0 to 1, and a
 * three-colour list can have its middle stop moved by a custom offset. Callers can get one preset
 * by key, every preset at once, or a given number of gradients that cycle through the enum values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace BoardClientLibrary.ToolboxControls.Heatmap
{
    public static class ColorizersHelper
    {
        #region Properties

        /// <summary>
        /// Each preset runs from the stop at offset 0 to the stop at offset 1. Most lists hold
        /// three entries, so their middle stop is the one GetColorizer can shift; the two
        /// five-entry lists always keep even spacing.
        /// </summary>
        private static readonly Dictionary<ColorizerKeyType, List<string>> ColorizersPresets = new Dictionary<ColorizerKeyType, List<string>>()
        {
            //LIGHT TO STRONGER COLOR
            { ColorizerKeyType.Blue , new List<string>{"#ffcde5fc", "#ff4aa2f7", "#ff0867c3"}},
            { ColorizerKeyType.Green , new List<string>{"#ffb7e1ca", "#ff58c087", "#ff149a6c"}},
            { ColorizerKeyType.DarkBlue , new List<string>{"#ffc2cee9", "#ff5579cb", "#ff0b338e"}},
            { ColorizerKeyType.DarkGreen , new List<string>{"#ffcde9c7", "#ff6bc359", "#ff25970e"}},
            { ColorizerKeyType.Brown , new List<string>{"#fff3d8b1", "#ffe29d3a", "#ff9e6614"}},
            { ColorizerKeyType.Violet , new List<string>{"#ffd7cff2", "#ff8569de", "#ff4c099e"}},
            { ColorizerKeyType.Ocean , new List<string>{"#ffc9efe7", "#ff6ddac4", "#ff0aa586"}},

            { ColorizerKeyType.LightBlue , new List<string>{"#FFE9F3FF", "#FF86B7DA", "#FF1F78B4"}},
            { ColorizerKeyType.LightGreen , new List<string>{"#FFDDF5D4", "#FFABDEA7", "#FF74C476"}},
            { ColorizerKeyType.Red , new List<string>{"#FFFFD5D5", "#FFFF8080", "#FFFF3535"}},
            { ColorizerKeyType.Black , new List<string>{"#ff000000","#ff252525","#ff505050"}},
            { ColorizerKeyType.Yellow , new List<string>{"#ffFFFF85","#ffFFFF5C","#ffffff00"}},
            { ColorizerKeyType.Orange , new List<string>{"#FCB986", "#ffEA7D34","#ffEA6614"}},
            { ColorizerKeyType.Rainbow, new List<string>{"#ff0000ff", "#ff00ffff", "#ff008000", "#ffffff00", "#ffff0000"}},
            { ColorizerKeyType.ReverseRainbow , new List<string> {"#ffff0000", "#ffffff00", "#ff008000", "#ff00ffff", "#ff0000ff"} }
        };

        /// <summary>
        /// A new dictionary is built on every read, so each call parses all presets again and
        /// returns new collections with the default middle offset of 0.5.
        /// </summary>
        public static Dictionary<ColorizerKeyType, GradientStopCollection> AllColorizers
        {
            get
            {
                return ColorizersPresets.ToDictionary(valuePair => valuePair.Key,
                                                      valuePair => GetColorizer(valuePair.Key));
            }
        }

        #endregion

        #region Public methods

        public static GradientStopCollection GetColorizer(List<string> colors, double customOffset)
        {
            // Stops are evenly spaced: three colours give a step of 0.5 (offsets 0, 0.5, 1) and
            // five give 0.25 (0, 0.25, 0.5, 0.75, 1). An empty list gives a step of -1, but the
            // loop never runs, so an empty collection comes back.
            double offsetStep = (double)1 / (colors.Count - 1);

            var gradientStopCollection = new GradientStopCollection();

            double currentOffset = 0;
            // Only a three-stop list lets customOffset replace the middle offset. For example,
            // customOffset 0.3 yields offsets 0, 0.3, 1, while five-stop lists ignore the value.
            var thereisColorsForGrowth = colors.Count == 3;
            for (var i = 0; i < colors.Count; i++)
            {
                var color = colors[i];
                var convertedColor = ColorConverter.ConvertFromString(color);

                if (convertedColor != null)
                {
                    gradientStopCollection.Add(new GradientStop()
                    {
                        Color = (System.Windows.Media.Color)convertedColor,
                        Offset = thereisColorsForGrowth && i == 1 ? customOffset : currentOffset
                    });
                }
                else
                {
                    // A colour string that converts to null still fills its slot as a white stop,
                    // so the stops after it keep their even offsets.
                    gradientStopCollection.Add(new GradientStop()
                    {
                        Color = Colors.White,
                        Offset = currentOffset
                    });
                }

                // The offset advances at every index, including the custom middle one, so the last
                // stop of a three-colour list still lands on 1.
                currentOffset = currentOffset + offsetStep;
            }

            return gradientStopCollection;
        }

        public static GradientStopCollection GetColorizer(ColorizerKeyType key, double customOffset = 0.5)
        {
            // A key with no preset raises KeyNotFoundException instead of returning null.
            if (!ColorizersPresets.ContainsKey(key))
            {
                throw new KeyNotFoundException("Key " + key + " not found in ColorizersPreset dictionary");
            }

            return GetColorizer(ColorizersPresets[key], customOffset);
        }

        public static List<GradientStopCollection> GetColorizers(int quantity)
        {
            var list = new List<GradientStopCollection>();

            // The number of enum names sets the cycle length, and each position is cast straight
            // to the enum. With N names, entry N reuses value 0, entry N+1 reuses value 1, and so
            // on, each with the default middle offset.
            int colorizersQuantity = System.Enum.GetNames(typeof(ColorizerKeyType)).Length;

            for (int i = 0; i < quantity; i++)
            {
                list.Add(GetColorizer((ColorizerKeyType) (i % colorizersQuantity)));
            }

            return list;
        }

        #endregion
    }
}
