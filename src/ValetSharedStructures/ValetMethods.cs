using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BoardUtilities;
using Microsoft.Office.Interop.Excel;
using ValetSharedStructures.TYPES_VLT;

namespace ValetSharedStructures
{
    /// <summary>
    /// Reads a source and finds in it the columns, their types and the relations between them.
    /// </summary>
    public static class ValetMethods
    {
        private static readonly char[] s_delimiters = { '\t', ';', ',', '|' };
        /// <summary>
        /// Empty until ValetDateNamesLoad runs; until then MonthCode finds no month, and month
        /// columns fall through to dates or plain text.
        /// </summary>
        private static Dictionary<string, int> s_monthNames = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Loads the month names (full and abbreviated) of the current culture and of the invariant one, by which
        /// columns of months are recognised.
        /// </summary>
        public static void ValetDateNamesLoad()
        {
            var names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (var format in new[] { CultureInfo.CurrentCulture.DateTimeFormat, CultureInfo.InvariantCulture.DateTimeFormat })
            {
                for (int month = 1; month <= 12; month++)
                {
                    names[format.GetMonthName(month)] = month;
                    // Dots are trimmed because MonthCode splits values on '.', so 'Jan.' reaches
                    // the lookup as 'Jan'.
                    names[format.GetAbbreviatedMonthName(month).TrimEnd('.')] = month;
                }
            }
            s_monthNames = names;
        }

        /// <summary>
        /// Reads a delimited text file (tab, semicolon, comma or bar, found from its first line) and finds its columns:
        /// numbers make cubes; dates and months make the entities Day and Month, their values turned into Board codes;
        /// other text makes entities, a column that matches an entity column one to one being its descriptions (collateral).
        /// Unless the model is to be flat, the relations between entity columns (each child value with one parent value) are found too.
        /// </summary>
        /// <param name="src">The source: the file read, the workbook it came from, or the name of its query.</param>
        /// <param name="dsName">The name of the data source, in the warnings.</param>
        /// <param name="finalFile">The delimited text file.</param>
        /// <param name="bigData">True to load the data into big-data cubes.</param>
        /// <param name="values">The values of each column by ColID.</param>
        /// <param name="trim">True to trim the spaces around the values.</param>
        /// <param name="flat">True when the model is to be flat.</param>
        /// <param name="notFlat">True to look for the relations between entity columns.</param>
        /// <param name="header">True when the first line holds the names of the columns.</param>
        /// <param name="encoding">The name of the file's encoding.</param>
        /// <returns>The columns found, or null when the file is not delimited text.</returns>
        public static ValetClass VLTSetValet(string src, string dsName, string finalFile, bool bigData, out Dictionary<int, string[]> values, bool trim, bool flat, bool notFlat, bool header, string encoding)
        {
            values = new Dictionary<int, string[]>();
            // Empty lines are dropped first, so line numbers in warnings count only non-empty
            // lines.
            string[] lines = File.ReadAllLines(finalFile, Encoding.GetEncoding(encoding)).Where(l => l.Length > 0).ToArray();
            // The first of tab, ';', ',' and '|' found in the first line wins: 'a;b,c' gives ';'.
            // A NUL there, no non-empty line, or a first line with none of them returns null.
            char delimiter = lines.Length == 0 || lines[0].Contains('\0') ? '\0' : s_delimiters.FirstOrDefault(d => lines[0].Contains(d));
            if (delimiter == '\0')
            {
                return null;
            }

            var valetParams = new ValetParamsClass();
            valetParams.ValetDtbStandardParams.BigData = bigData;
            // The first line fixes the field count even without a header; rows with another count
            // are left out.
            string[] names = Split(lines[0], delimiter, trim);
            var rows = new List<string[]>();
            for (int i = header ? 1 : 0; i < lines.Length; i++)
            {
                string[] fields = Split(lines[i], delimiter, trim);
                if (fields.Length != names.Length)
                {
                    valetParams.Warnings.Add(string.Format("{0}: line {1} has {2} fields instead of {3}; it is left out.", dsName, i + 1, fields.Length, names.Length));
                    continue;
                }
                rows.Add(fields);
            }
            // Index of the last kept row: 99 for 100 rows, -1 for none.
            valetParams.Rmax = rows.Count - 1;

            for (int id = 0; id < names.Length; id++)
            {
                string[] column = rows.Select(r => r[id]).ToArray();
                var col = new ValetColsParamsClass { ColID = id, ColIDcode = id, SourceName = header ? names[id] : null };
                col.BoardName = col.SourceName;
                // All on an empty sequence is true, so with no rows every column is ignored.
                col.ColIgnore = column.All(string.IsNullOrEmpty);
                // Empty values do not prevent a cube: '', '3', '4.5' still make a cube.
                col.ColType = column.Where(v => v.Length > 0).All(IsNumber) && !col.ColIgnore ? ColTypeEnum.Cube : ColTypeEnum.Entity;
                if (col.ColType == ColTypeEnum.Entity && !col.ColIgnore)
                {
                    // Months are tried before dates because a value like 'Jan 2020' may also parse
                    // as a date. Empty values stay '' in both cases.
                    string[] codes = column.Select(v => v.Length == 0 ? v : MonthCode(v)).ToArray();
                    if (codes.Any(c => c == null))
                    {
                        codes = column.Select(v => v.Length == 0 ? v : DayCode(v)).ToArray();
                    }
                    if (codes.All(c => c != null))
                    {
                        // Month codes have 6 digits (202001) and day codes 8 (20200105); empty
                        // values have length 0 and do not count.
                        col.BoardName = codes.Max(c => c.Length) == 6 ? "Month" : "Day";
                        // The codes replace the raw values, so collaterals and relations compare
                        // codes.
                        column = codes;
                    }
                }
                valetParams.ColsParams.Add(id, col);
                values.Add(id, column);
            }

            FindCollaterals(valetParams, values);
            if (notFlat && !flat)
            {
                FindRelations(valetParams, values);
            }
            return new ValetClass { Params = valetParams, Values = values };
        }

        /// <summary>
        /// Writes the first worksheet of a workbook as a tab-delimited text file, through Excel; a date as yyyy-MM-dd.
        /// </summary>
        /// <param name="xlsPath">The workbook.</param>
        /// <param name="csvPath">The text file written.</param>
        /// <param name="visible">True to show Excel while it works.</param>
        public static void ValetXLStoCSVfile(string xlsPath, string csvPath, bool visible)
        {
            Application excel = new Application();
            excel.Visible = visible;
            Workbook workbook = null;
            try
            {
                workbook = excel.Workbooks.Open(xlsPath);
                Worksheet sheet = workbook.Worksheets[1];
                // UsedRange leaves out empty rows and columns before the first used cell.
                Range used = sheet.UsedRange;
                object cells = used.Value;
                // Value is a 1-based object[,] for several cells but a bare value for one cell.
                // That value is wrapped in a 0-based 1x1 array, so the bounds are read rather than
                // assumed.
                object[,] table = cells as object[,] ?? new object[,] { { cells } };
                int row0 = table.GetLowerBound(0);
                int column0 = table.GetLowerBound(1);
                using (var writer = new StreamWriter(csvPath, false, Encoding.UTF8))
                {
                    for (int i = row0; i <= table.GetUpperBound(0); i++)
                    {
                        // Invariant output gives '.' decimals, which IsNumber tries first; empty
                        // cells give ''.
                        writer.WriteLine(string.Join("\t", Enumerable.Range(column0, table.GetLength(1)).Select(j => table[i, j] is DateTime ? ((DateTime)table[i, j]).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Convert.ToString(table[i, j], CultureInfo.InvariantCulture))));
                    }
                }
            }
            finally
            {
                if (workbook != null)
                {
                    workbook.Close(false);
                }
                excel.Quit();
            }
        }

        /// <summary>
        /// The fields of a line; a field in double quotes may hold the delimiter, and "" in it stands for ".
        /// </summary>
        private static string[] Split(string line, char delimiter, bool trim)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                // Inside quotes, "" yields one " and skips the next character. Quotes themselves
                // are dropped, so "a;b";x gives a;b and x.
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append(c);
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == delimiter && !quoted)
                {
                    // Trimming comes after unquoting, so spaces inside quotes are trimmed too; an
                    // unclosed quote keeps the rest of the line in one field.
                    fields.Add(trim ? field.ToString().Trim() : field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(trim ? field.ToString().Trim() : field.ToString());
            return fields.ToArray();
        }

        private static bool IsNumber(string value)
        {
            double number;
            // Float allows a sign, a decimal point and an exponent but no thousands separator, so
            // '1,234' passes only where ',' is the decimal separator.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number);
        }

        /// <summary>
        /// The Board code (yyyyMM) of a month and a year ("Jan 2020", "2020-January"), or null.
        /// </summary>
        private static string MonthCode(string value)
        {
            string[] words = value.Split(new[] { ' ', '-', '/', '.' }, StringSplitOptions.RemoveEmptyEntries);
            int month;
            int year;
            // Needs exactly two words, with a month name on either side and a year from 1000 to
            // 9999: 'Jan 2020' and '2020-January' both give 202001.
            if (words.Length != 2 || !(s_monthNames.TryGetValue(words[0], out month) && int.TryParse(words[1], out year) || s_monthNames.TryGetValue(words[1], out month) && int.TryParse(words[0], out year)) || year < 1000 || year > 9999)
            {
                return null;
            }
            return (year * 100 + month).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The Board code (yyyyMMdd) of a date written in the current culture, or null.
        /// </summary>
        private static string DayCode(string value)
        {
            DateTime date;
            // Only a date with no time part is accepted: '2020-01-05' gives 20200105, and
            // '2020-01-05 10:30' gives null.
            return DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date) && date.TimeOfDay == TimeSpan.Zero
                ? date.ToString("yyyyMMdd", CultureInfo.InvariantCulture)
                : null;
        }

        /// <summary>
        /// Takes a text column that matches an earlier entity column one to one as the descriptions of its members.
        /// </summary>
        private static void FindCollaterals(ValetParamsClass valetParams, Dictionary<int, string[]> values)
        {
            // Day and Month never take part. The list is fixed up front, so the ColType test below
            // filters out columns the loop has already made collateral.
            var entities = valetParams.ColsParams.Values.Where(c => c.ColType == ColTypeEnum.Entity && !c.ColIgnore && c.BoardName != "Day" && c.BoardName != "Month").ToList();
            foreach (var description in entities)
            {
                // A code column must come earlier, have more than one distinct value, have no
                // description yet, and match one to one. A description's ColID always exceeds its
                // code's, so it is never 0, and 0 can mean none. Code [A,B,A] with Name [x,y,x]
                // makes Name its collateral.
                var code = entities.FirstOrDefault(c => c.ColID < description.ColID && c.ColType == ColTypeEnum.Entity && c.ColIDdesc == 0
                    && values[c.ColID].Distinct().Count() > 1 && Determines(values[c.ColID], values[description.ColID]) && Determines(values[description.ColID], values[c.ColID]));
                if (code != null)
                {
                    description.ColType = ColTypeEnum.Collateral;
                    description.ColIDcode = code.ColID;
                    description.ColIDdesc = description.ColID;
                    code.ColIDdesc = description.ColID;
                }
            }
        }

        /// <summary>
        /// Relates each entity column to the entity columns right above it: those with fewer values, one for each of its values,
        /// and with no such column between them.
        /// </summary>
        private static void FindRelations(ValetParamsClass valetParams, Dictionary<int, string[]> values)
        {
            var entities = valetParams.ColsParams.Values.Where(c => c.ColType == ColTypeEnum.Entity && !c.ColIgnore).Select(c => c.ColID).ToList();
            // A parent has strictly fewer distinct values, so two one-to-one columns are never
            // each other's parent.
            var parents = entities.ToDictionary(child => child, child => entities.Where(parent => parent != child
                && values[parent].Distinct().Count() < values[child].Distinct().Count() && Determines(values[child], values[parent])).ToList());
            foreach (var child in entities)
            {
                // Only direct parents are kept: p is dropped when another parent of the child has
                // p as its parent. For days, months and years this gives Year-Month and Month-Day,
                // not Year-Day.
                foreach (var parent in parents[child].Where(p => !parents[child].Any(q => parents[q].Contains(p))))
                {
                    valetParams.ColsLM[new TypedPairFast<int, int>(parent, child)] = true;
                }
            }
        }

        /// <summary>
        /// True when each value of the first column goes with one value of the second.
        /// </summary>
        private static bool Determines(string[] first, string[] second)
        {
            // Rows are grouped by the first column's value, and a group whose rows hold two values
            // of the second fails. Empty columns give true.
            return Enumerable.Range(0, first.Length).GroupBy(i => first[i]).All(g => g.Select(i => second[i]).Distinct().Count() == 1);
        }
    }
}
