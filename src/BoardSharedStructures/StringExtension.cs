using System.Globalization;

namespace BoardSharedStructures
{
    public static class StringExtension
    {
        /// <summary>
        /// Reads a number written in the current culture or, failing that, in the invariant culture.
        /// </summary>
        public static bool BoardTryParseNumber(string text, out double number)
        {
            return double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number) ||
                   double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number);
        }
    }
}
