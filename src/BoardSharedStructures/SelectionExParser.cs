using System;
using System.Text.RegularExpressions;

namespace BoardSharedStructures
{
    /// <summary>
    /// Reads the @Selection_Ex token of a caption: "@Selection_Ex" alone, or with options in brackets separated by ';':
    /// Entity=name, Layout=title, Block=label, Interval=All|First|Last, Limit=n, Display=Code|Desc|CodeDesc, and Range.
    /// The token is replaced by the text of the selection that the options describe.
    /// </summary>
    public class SelectionExParser
    {
        private static readonly Regex Token = new Regex(@"@Selection_Ex(?:\((?<options>[^)]*)\))?", RegexOptions.IgnoreCase);

        /// <summary>
        /// All the members of each entity.
        /// </summary>
        public static readonly SelectionExParser DefaultConfigurations = new SelectionExParser { Limit = int.MaxValue };

        /// <summary>
        /// The members of each entity up to 10; above that, their number.
        /// </summary>
        public static readonly SelectionExParser LimitedDefaultConfigurations = new SelectionExParser { Limit = 10 };

        private string _token;

        private SelectionExParser()
        {
            EntityName = string.Empty;
            LayoutName = string.Empty;
            BlockName = string.Empty;
        }

        /// <summary>
        /// Reads the first @Selection_Ex token of the text; the options it does not give come from defaults (the default configurations when null).
        /// </summary>
        public SelectionExParser(string text, SelectionExParser defaults = null)
            : this()
        {
            defaults = defaults ?? DefaultConfigurations;
            Interval = defaults.Interval;
            Limit = defaults.Limit;
            DisplayValue = defaults.DisplayValue;
            IsRange = defaults.IsRange;

            Match match = Token.Match(text ?? string.Empty);
            if (!match.Success)
            {
                throw new FormatException("The text has no @Selection_Ex.");
            }

            _token = match.Value;
            foreach (string option in match.Groups["options"].Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = option.Split(new[] { '=' }, 2);
                string value = pair.Length > 1 ? pair[1].Trim() : string.Empty;
                switch (pair[0].Trim().ToLowerInvariant())
                {
                    case "entity":
                        EntityName = value;
                        break;
                    case "layout":
                        LayoutName = value;
                        break;
                    case "block":
                        BlockName = value;
                        break;
                    case "interval":
                        Interval = (IntervalTypes)Enum.Parse(typeof(IntervalTypes), value, true);
                        break;
                    case "limit":
                        Limit = int.Parse(value);
                        break;
                    case "display":
                        DisplayValue = (CodeDesc)Enum.Parse(typeof(CodeDesc), value, true);
                        break;
                    case "range":
                        IsRange = true;
                        break;
                    default:
                        throw new FormatException("Unknown @Selection_Ex option: " + pair[0]);
                }
            }
        }

        public string EntityName { get; private set; }
        public string LayoutName { get; private set; }
        public string BlockName { get; private set; }
        public IntervalTypes Interval { get; private set; }

        /// <summary>
        /// The most members shown; above it the text is "count / total".
        /// </summary>
        public int Limit { get; private set; }

        public CodeDesc DisplayValue { get; private set; }

        /// <summary>
        /// True when only the first and the last member are shown.
        /// </summary>
        public bool IsRange { get; private set; }

        public bool HasEntityName
        {
            get { return EntityName.Length > 0; }
        }

        public bool HasLayoutName
        {
            get { return LayoutName.Length > 0; }
        }

        /// <summary>
        /// True when the token describes the selection of a layout or of a block of it, not that of the screen.
        /// </summary>
        public bool IsLayoutOrBlockSelection
        {
            get { return HasLayoutName; }
        }

        public bool IsAValidBlockSelection
        {
            get { return HasLayoutName && BlockName.Length > 0; }
        }

        /// <summary>
        /// The parser of the first @Selection_Ex token of the text; null when it has none or its options are wrong.
        /// </summary>
        public static SelectionExParser TryParseString(string text)
        {
            try
            {
                return new SelectionExParser(text);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }
        }

        public static bool IsAValidSelectionExString(string text)
        {
            return TryParseString(text) != null;
        }

        /// <summary>
        /// The text with the token replaced.
        /// </summary>
        public string GetReplaceString(string text, string replacement)
        {
            return text.Replace(_token, replacement);
        }
    }
}
