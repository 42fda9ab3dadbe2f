// Stands in for Microsoft Excel: an application that keeps its workbooks in memory (sheets with cell values,
// font colours, fills, alignment, locks, custom properties and names; workbook document properties), saves
// them as plain XML and opens them again. Its COM add-ins hold the Board add-in "BoardExcelAddIn".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace OfficeStandIns
{
    public class ExcelApplication : Application
    {
        private readonly ExcelWorkbooks m_workbooks;
        private readonly OfficeAddIns m_addIns = new OfficeAddIns("BoardExcelAddIn");

        public ExcelApplication()
        {
            m_workbooks = new ExcelWorkbooks(this);
            Running++;
        }

        /// <summary>The applications started and not quit: the Excel processes left running.</summary>
        public static int Running { get; private set; }

        public bool Visible { get; set; }

        public bool DisplayAlerts { get; set; } = true;

        public bool UserControl { get; set; }

        public bool ScreenUpdating { get; set; } = true;

        /// <summary>The stand-in opens no window: -1 is no process's main window (0 would be every windowless one).</summary>
        public int Hwnd
        {
            get { return -1; }
        }

        public Workbooks Workbooks
        {
            get { return m_workbooks; }
        }

        public Workbook ActiveWorkbook
        {
            get { return m_workbooks.Active; }
        }

        public Sheets Sheets
        {
            get { return m_workbooks.Active.Sheets; }
        }

        public Sheets Worksheets
        {
            get { return m_workbooks.Active.Worksheets; }
        }

        public Range ActiveCell
        {
            get { return m_workbooks.Active.ActiveSheet.ActiveCell; }
        }

        public Window ActiveWindow
        {
            get { return m_workbooks.Active; }
        }

        public COMAddIns COMAddIns
        {
            get { return m_addIns; }
        }

        /// <summary>True while the user edits a cell: Excel then refuses Goto, as it refuses any call.</summary>
        public bool CellEditing { get; set; }

        /// <summary>Selects the cell of an "R1C3" reference on the active sheet.</summary>
        public void Goto(object Reference)
        {
            if (CellEditing)
            {
                throw new System.Runtime.InteropServices.COMException("The application is busy.");
            }
            // Unlike Excel, which also takes a Range or an A1 string, this stub reads only an
            // "R<row>C<column>" string. Any other string leaves both groups empty, so int.Parse
            // throws FormatException.
            Match match = Regex.Match((string)Reference, @"^R(\d+)C(\d+)$");
            ExcelWorksheet sheet = m_workbooks.Active.ActiveSheet;
            sheet.ActiveCell = sheet.Cell(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value));
        }

        public void Quit()
        {
            // Excel asks about unsaved changes on Quit while DisplayAlerts is true. This stub
            // drops every open workbook without asking and never saves.
            m_workbooks.Close();
            Running--;
        }
    }

    internal class ExcelWorkbooks : Workbooks
    {
        private readonly List<ExcelWorkbook> m_workbooks = new List<ExcelWorkbook>();

        public ExcelWorkbooks(ExcelApplication application)
        {
            Application = application;
        }

        public ExcelApplication Application { get; private set; }

        public ExcelWorkbook Active { get; set; }

        /// <summary>A new workbook with three sheets, as Excel makes them.</summary>
        public Workbook Add(object Template)
        {
            // Template is ignored. Unlike Excel, a path or a sheet-type constant still gives a
            // blank workbook here.
            ExcelWorkbook workbook = new ExcelWorkbook(this);
            workbook.Sheets.Add(Count: 3);
            return Opened(workbook);
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            // Of the arguments, only Filename is used. The file must be the XML that Save writes,
            // not a real Excel format, and ReadOnly, Password and the rest have no effect.
            return Opened(ExcelWorkbook.Load(this, Filename));
        }

        public void Close()
        {
            // Unlike Excel, which asks about unsaved workbooks, this stub discards all of them
            // without saving or asking.
            m_workbooks.Clear();
            Active = null;
        }

        public void Remove(ExcelWorkbook workbook)
        {
            m_workbooks.Remove(workbook);
            Active = m_workbooks.LastOrDefault();
        }

        private ExcelWorkbook Opened(ExcelWorkbook workbook)
        {
            m_workbooks.Add(workbook);
            Active = workbook;
            return workbook;
        }
    }

    internal class ExcelWorkbook : Workbook, Window
    {
        private readonly ExcelWorkbooks m_workbooks;
        private readonly ExcelSheets m_sheets;
        private readonly ExcelProperties m_properties = new ExcelProperties();
        private string m_path;

        public ExcelWorkbook(ExcelWorkbooks workbooks)
        {
            m_workbooks = workbooks;
            m_sheets = new ExcelSheets(this);
        }

        public Application Application
        {
            get { return m_workbooks.Application; }
        }

        public Sheets Worksheets
        {
            get { return m_sheets; }
        }

        public Sheets Sheets
        {
            get { return m_sheets; }
        }

        public dynamic CustomDocumentProperties
        {
            get { return m_properties; }
        }

        public ExcelWorksheet ActiveSheet { get; set; }

        public void Activate()
        {
            m_workbooks.Active = this;
        }

        /// <summary>Writes the workbook; a name without extension gets .xls or .xlsx after the format.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            m_path = (string)Filename;
            if (Path.GetExtension(m_path).Length == 0)
            {
                m_path += Equals(FileFormat, XlFileFormat.xlWorkbookNormal) ? ".xls" : ".xlsx";
            }
            Save();
        }

        public void Save()
        {
            // The workbook is written as plain XML whatever FileFormat or extension was given,
            // where Excel writes that format. Password, AccessMode and the other SaveAs options
            // are ignored.
            new XElement("workbook", m_properties.ToXml(), m_sheets.Cast<ExcelWorksheet>().Select(s => s.ToXml())).Save(m_path);
        }

        /// <summary>Closes without saving: the library closes with SaveChanges false.</summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            m_workbooks.Remove(this);
        }

        /// <summary>The stand-in has no printer: nothing is printed.</summary>
        public void PrintOutEx()
        {
        }

        public static ExcelWorkbook Load(ExcelWorkbooks workbooks, string path)
        {
            ExcelWorkbook workbook = new ExcelWorkbook(workbooks);
            workbook.m_path = path;
            XElement root = XElement.Load(path);
            workbook.m_properties.Load(root);
            Sheets sheets = workbook.m_sheets;
            foreach (XElement element in root.Elements("sheet"))
            {
                object last = sheets.Count == 0 ? Type.Missing : sheets[sheets.Count];
                ExcelWorksheet sheet = sheets.Add(After: last);
                sheet.Load(element);
            }
            return workbook;
        }
    }

    internal class ExcelSheets : Sheets
    {
        private readonly List<ExcelWorksheet> m_sheets = new List<ExcelWorksheet>();
        private readonly ExcelWorkbook m_workbook;

        public ExcelSheets(ExcelWorkbook workbook)
        {
            m_workbook = workbook;
        }

        public int Count
        {
            get { return m_sheets.Count; }
        }

        public dynamic this[object Index]
        {
            get
            {
                string name = Index as string;
                // A missing name makes First throw InvalidOperationException, and a bad position
                // throws ArgumentOutOfRangeException. Excel raises a COMException for both.
                return name == null ? m_sheets[Convert.ToInt32(Index) - 1] : m_sheets.First(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>Adds Count sheets (one by default) before Before, after After, or else before the active sheet; returns the last one.</summary>
        public dynamic Add(object Before, object After, object Count, object Type)
        {
            int position = After is ExcelWorksheet ? m_sheets.IndexOf((ExcelWorksheet)After) + 1 : m_sheets.IndexOf((Before as ExcelWorksheet) ?? m_workbook.ActiveSheet);
            ExcelWorksheet sheet = null;
            for (int i = 0; i < (Count is int ? (int)Count : 1); i++)
            {
                int number = 1;
                while (m_sheets.Any(s => s.Name == "Sheet" + number))
                {
                    number++;
                }
                sheet = new ExcelWorksheet(m_workbook, "Sheet" + number);
                m_sheets.Insert(Math.Max(position, 0) + i, sheet);
            }
            // Excel makes a newly added sheet the active one. This stub changes the active sheet
            // only when none was set, so the first sheet stays active.
            m_workbook.ActiveSheet = m_workbook.ActiveSheet ?? m_sheets[0];
            return sheet;
        }

        public void Remove(ExcelWorksheet sheet)
        {
            m_sheets.Remove(sheet);
            if (m_workbook.ActiveSheet == sheet)
            {
                m_workbook.ActiveSheet = m_sheets.FirstOrDefault();
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_sheets.ToArray().GetEnumerator();
        }
    }

    internal class ExcelWorksheet : Worksheet
    {
        public const int MaxRows = 1048576;
        public const int MaxColumns = 16384;

        private static readonly Dictionary<string, object> s_defaultFormats = new Dictionary<string, object>
        {
            { "FontColor", 0d }, { "InteriorColor", 16777215d }, { "HorizontalAlignment", 1d }, { "Locked", true }, { "WrapText", false }
        };

        private readonly ExcelWorkbook m_workbook;
        private readonly ExcelProperties m_properties = new ExcelProperties();
        private readonly ExcelNames m_names;
        private Dictionary<Tuple<int, int>, object> m_values = new Dictionary<Tuple<int, int>, object>();
        private readonly List<ExcelFormat> m_formats = new List<ExcelFormat>();
        private Range m_activeCell;

        public ExcelWorksheet(ExcelWorkbook workbook, string name)
        {
            m_workbook = workbook;
            m_names = new ExcelNames();
            Name = name;
        }

        public Application Application
        {
            get { return m_workbook.Application; }
        }

        /// <summary>
        /// Unlike Excel, which rejects a name already used by another sheet of the workbook, this
        /// stub checks nothing when the name is set.
        /// </summary>
        public string Name { get; set; }

        public CustomProperties CustomProperties
        {
            get { return m_properties; }
        }

        public Names Names
        {
            get { return m_names; }
        }

        Range _Worksheet.Cells
        {
            get { return Range; }
        }

        public Range Range
        {
            get { return new ExcelRange(this, 1, 1, MaxRows, MaxColumns); }
        }

        public Range UsedRange
        {
            get
            {
                // Only cells with values count here. In Excel, formatted cells also widen
                // UsedRange, but formats set through SetFormat are ignored by this stub.
                if (m_values.Count == 0)
                {
                    return Cell(1, 1);
                }
                int row = m_values.Keys.Min(k => k.Item1);
                int column = m_values.Keys.Min(k => k.Item2);
                return new ExcelRange(this, row, column, m_values.Keys.Max(k => k.Item1) - row + 1, m_values.Keys.Max(k => k.Item2) - column + 1);
            }
        }

        public Range ActiveCell
        {
            get { return m_activeCell ?? Cell(1, 1); }
            set { m_activeCell = value; }
        }

        /// <summary>A cell, as late-bound callers ask for it: worksheet.Cells(row, column).</summary>
        public Range Cells(object RowIndex, object ColumnIndex)
        {
            return Cell(Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex));
        }

        public Range Cell(int row, int column)
        {
            return new ExcelRange(this, row, column, 1, 1);
        }

        public void Activate()
        {
            m_workbook.ActiveSheet = this;
            m_workbook.Activate();
        }

        /// <summary>
        /// Excel refuses to delete a workbook's only sheet and, while DisplayAlerts is true, asks
        /// first. This stub removes any sheet at once, even the last one.
        /// </summary>
        public void Delete()
        {
            ((ExcelSheets)m_workbook.Sheets).Remove(this);
        }

        public object GetValue(int row, int column)
        {
            object value;
            m_values.TryGetValue(Tuple.Create(row, column), out value);
            return value;
        }

        /// <summary>Numbers are kept as Double and dates as DateTime, as Excel keeps them; null or "" empties the cell.</summary>
        public void SetValue(int row, int column, object value)
        {
            TypeCode typeCode = Convert.GetTypeCode(value);
            if (typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal)
            {
                value = Convert.ToDouble(value);
            }
            if (value == null || "".Equals(value))
            {
                m_values.Remove(Tuple.Create(row, column));
            }
            else
            {
                m_values[Tuple.Create(row, column)] = value;
            }
        }

        public object GetFormat(int row, int column, string property)
        {
            ExcelFormat format = m_formats.LastOrDefault(f => f.Property == property && f.Row1 <= row && row <= f.Row2 && f.Column1 <= column && column <= f.Column2);
            return format == null ? s_defaultFormats[property] : format.Value;
        }

        /// <summary>Formats a range: colours and alignment are kept as Double, locks and text wrapping as Boolean.</summary>
        public void SetFormat(ExcelRange range, string property, object value)
        {
            m_formats.Add(new ExcelFormat
            {
                Row1 = range.Row, Column1 = range.Column, Row2 = range.Row + range.RowCount - 1, Column2 = range.Column + range.ColumnCount - 1,
                Property = property, Value = property == "Locked" || property == "WrapText" ? (object)Convert.ToBoolean(value) : Convert.ToDouble(value)
            });
        }

        /// <summary>Deletes the columns of a range, moving the cells on their right to the left.</summary>
        public void DeleteColumns(ExcelRange range)
        {
            int first = range.Column;
            int last = range.Column + range.ColumnCount - 1;
            int lastRow = range.Row + range.RowCount - 1;
            m_values = m_values.Where(v => v.Key.Item1 < range.Row || v.Key.Item1 > lastRow || v.Key.Item2 < first || v.Key.Item2 > last)
                .ToDictionary(v => v.Key.Item1 < range.Row || v.Key.Item1 > lastRow || v.Key.Item2 < first ? v.Key : Tuple.Create(v.Key.Item1, v.Key.Item2 - range.ColumnCount), v => v.Value);
            foreach (ExcelFormat format in m_formats.Where(f => f.Row1 >= range.Row && f.Row2 <= lastRow).ToList())
            {
                format.Column1 = format.Column1 > last ? format.Column1 - range.ColumnCount : Math.Min(format.Column1, first);
                format.Column2 = format.Column2 > last ? format.Column2 - range.ColumnCount : Math.Min(format.Column2, first - 1);
                if (format.Column2 < format.Column1)
                {
                    m_formats.Remove(format);
                }
            }
        }

        public XElement ToXml()
        {
            return new XElement("sheet", new XAttribute("name", Name), m_properties.ToXml(),
                m_names.Cast<ExcelName>().Select(n => new XElement("name", new XAttribute("name", n.Name), new XAttribute("refersTo", n.Value))),
                m_values.Select(v => OfficeFile.Value("cell", v.Value, new XAttribute("row", v.Key.Item1), new XAttribute("column", v.Key.Item2))),
                m_formats.Select(f => OfficeFile.Value("format", f.Value, new XAttribute("property", f.Property), new XAttribute("row1", f.Row1),
                    new XAttribute("column1", f.Column1), new XAttribute("row2", f.Row2), new XAttribute("column2", f.Column2))));
        }

        public void Load(XElement element)
        {
            Name = (string)element.Attribute("name");
            m_properties.Load(element);
            foreach (XElement name in element.Elements("name"))
            {
                Names.Add((string)name.Attribute("name"), (string)name.Attribute("refersTo"));
            }
            foreach (XElement cell in element.Elements("cell"))
            {
                SetValue((int)cell.Attribute("row"), (int)cell.Attribute("column"), OfficeFile.Value(cell));
            }
            m_formats.AddRange(element.Elements("format").Select(f => new ExcelFormat
            {
                Row1 = (int)f.Attribute("row1"), Column1 = (int)f.Attribute("column1"), Row2 = (int)f.Attribute("row2"), Column2 = (int)f.Attribute("column2"),
                Property = (string)f.Attribute("property"), Value = OfficeFile.Value(f)
            }));
        }
    }

    /// <summary>A format given to an area of a sheet; the last one given to a cell is the one it has.</summary>
    internal class ExcelFormat
    {
        public int Row1;
        public int Column1;
        public int Row2;
        public int Column2;
        public string Property;
        public object Value;
    }

    internal class ExcelRange : Range
    {
        private readonly ExcelWorksheet m_sheet;
        private readonly string m_countedBy;

        public ExcelRange(ExcelWorksheet sheet, int row, int column, int rowCount, int columnCount, string countedBy = "Cells")
        {
            m_sheet = sheet;
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
            m_countedBy = countedBy;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        public int RowCount { get; private set; }

        public int ColumnCount { get; private set; }

        public Worksheet Worksheet
        {
            get { return m_sheet; }
        }

        public int Count
        {
            get { return m_countedBy == "Rows" ? RowCount : m_countedBy == "Columns" ? ColumnCount : RowCount * ColumnCount; }
        }

        public Range Rows
        {
            get { return new ExcelRange(m_sheet, Row, Column, RowCount, ColumnCount, "Rows"); }
        }

        public Range Columns
        {
            get { return new ExcelRange(m_sheet, Row, Column, RowCount, ColumnCount, "Columns"); }
        }

        public Range Cells
        {
            get { return new ExcelRange(m_sheet, Row, Column, RowCount, ColumnCount); }
        }

        public Range Range
        {
            get { return this; }
        }

        public Range EntireColumn
        {
            get { return new ExcelRange(m_sheet, 1, Column, ExcelWorksheet.MaxRows, ColumnCount); }
        }

        /// <summary>As "Sheet1!$A$1:$B$2" (the sheet name quoted when it has spaces).</summary>
        public string Address
        {
            get
            {
                string sheet = m_sheet.Name.Contains(" ") ? "'" + m_sheet.Name + "'" : m_sheet.Name;
                // Excel writes a one-cell reference as "Sheet1!$A$1". This stub always gives a
                // pair, so one cell comes out as "Sheet1!$A$1:$A$1".
                return string.Format("{0}!${1}${2}:${3}${4}", sheet, ColumnName(Column), Row, ColumnName(Column + ColumnCount - 1), Row + RowCount - 1);
            }
        }

        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get
            {
                ExcelRange first = RowIndex as ExcelRange;
                if (first == null)
                {
                    return m_sheet.Cell(Row + Convert.ToInt32(RowIndex) - 1, Column + Convert.ToInt32(ColumnIndex) - 1);
                }
                ExcelRange last = (ExcelRange)ColumnIndex;
                int row = Math.Min(first.Row, last.Row);
                int column = Math.Min(first.Column, last.Column);
                return new ExcelRange(m_sheet, row, column, Math.Max(first.Row + first.RowCount, last.Row + last.RowCount) - row,
                    Math.Max(first.Column + first.ColumnCount, last.Column + last.ColumnCount) - column);
            }
            set
            {
                ((ExcelRange)this[RowIndex, ColumnIndex]).Value2 = value;
            }
        }

        /// <summary>As Value2, but a date comes as DateTime.</summary>
        public object Value
        {
            get { return GetValues(v => v); }
        }

        /// <summary>A date comes as its serial number.</summary>
        public object Value2
        {
            get { return GetValues(v => v is DateTime ? ((DateTime)v).ToOADate() : v); }
            set
            {
                // If the array is smaller than the range, the cells beyond it keep their values
                // here. Excel fills them with #N/A.
                Array values = value as Array;
                for (int i = 0; i < RowCount && (values == null || i < values.GetLength(0)); i++)
                {
                    for (int j = 0; j < ColumnCount && (values == null || j < values.GetLength(1)); j++)
                    {
                        m_sheet.SetValue(Row + i, Column + j, values == null ? value : values.GetValue(values.GetLowerBound(0) + i, values.GetLowerBound(1) + j));
                    }
                }
            }
        }

        private object GetValues(Func<object, object> convert)
        {
            if (RowCount == 1 && ColumnCount == 1)
            {
                return convert(m_sheet.GetValue(Row, Column));
            }
            object[,] values = (object[,])Array.CreateInstance(typeof(object), new[] { RowCount, ColumnCount }, new[] { 1, 1 });
            for (int i = 0; i < RowCount; i++)
            {
                for (int j = 0; j < ColumnCount; j++)
                {
                    values[i + 1, j + 1] = convert(m_sheet.GetValue(Row + i, Column + j));
                }
            }
            return values;
        }

        public Font Font
        {
            get { return new ExcelColor(this, "FontColor"); }
        }

        public Interior Interior
        {
            get { return new ExcelColor(this, "InteriorColor"); }
        }

        public object HorizontalAlignment
        {
            // This returns only the first cell's setting. For a range whose cells differ, Excel
            // returns null, and the same holds for Locked and WrapText below.
            get { return m_sheet.GetFormat(Row, Column, "HorizontalAlignment"); }
            set { m_sheet.SetFormat(this, "HorizontalAlignment", value); }
        }

        public object Locked
        {
            get { return m_sheet.GetFormat(Row, Column, "Locked"); }
            set { m_sheet.SetFormat(this, "Locked", value); }
        }

        public object WrapText
        {
            get { return m_sheet.GetFormat(Row, Column, "WrapText"); }
            set { m_sheet.SetFormat(this, "WrapText", value); }
        }

        /// <summary>Deletes the range's columns, moving the cells on their right to the left (the shift the callers ask for).</summary>
        public object Delete(object Shift)
        {
            // Shift is ignored, so cells always move left. Excel moves them up when given
            // xlShiftUp and, with no Shift, picks a direction from the range's shape.
            m_sheet.DeleteColumns(this);
            return true;
        }

        /// <summary>Column widths are not kept: there is nothing to fit.</summary>
        public object AutoFit()
        {
            return true;
        }

        public static string ColumnName(int column)
        {
            string name = "";
            for (; column > 0; column = (column - 1) / 26)
            {
                name = (char)('A' + (column - 1) % 26) + name;
            }
            return name;
        }
    }

    /// <summary>The font colour or the fill colour of a range (of its first cell when read).</summary>
    internal class ExcelColor : Font, Interior
    {
        private readonly ExcelRange m_range;
        private readonly string m_property;

        public ExcelColor(ExcelRange range, string property)
        {
            m_range = range;
            m_property = property;
        }

        public object Color
        {
            get { return ((ExcelWorksheet)m_range.Worksheet).GetFormat(m_range.Row, m_range.Column, m_property); }
            set { ((ExcelWorksheet)m_range.Worksheet).SetFormat(m_range, m_property, value); }
        }
    }

    /// <summary>
    /// Named values: a sheet's custom properties, and a workbook's document properties, which are reached
    /// late-bound (Add(name, linkToContent, type, value, linkSource)).
    /// </summary>
    internal class ExcelProperties : CustomProperties, IEnumerable
    {
        private readonly List<ExcelProperty> m_properties = new List<ExcelProperty>();

        public CustomProperty Add(string Name, object Value)
        {
            ExcelProperty property = new ExcelProperty(this) { Name = Name, Value = Value };
            m_properties.Add(property);
            return property;
        }

        public CustomProperty Add(string Name, bool LinkToContent, object Type, object Value, object LinkSource)
        {
            return Add(Name, Value);
        }

        public void Remove(ExcelProperty property)
        {
            m_properties.Remove(property);
        }

        /// <summary>Walks the properties by position, as Office's collections do: one deleted on the way moves the next into its place.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_properties.Count; i++)
            {
                yield return m_properties[i];
            }
        }

        public IEnumerable<XElement> ToXml()
        {
            return m_properties.Select(p => OfficeFile.Value("property", p.Value, new XAttribute("name", p.Name)));
        }

        public void Load(XElement parent)
        {
            foreach (XElement property in parent.Elements("property"))
            {
                Add((string)property.Attribute("name"), OfficeFile.Value(property));
            }
        }
    }

    internal class ExcelProperty : CustomProperty
    {
        private readonly ExcelProperties m_list;

        public ExcelProperty(ExcelProperties list)
        {
            m_list = list;
        }

        public string Name { get; set; }

        public object Value { get; set; }

        public void Delete()
        {
            m_list.Remove(this);
        }
    }

    internal class ExcelNames : Names, IEnumerable
    {
        private readonly List<ExcelName> m_names = new List<ExcelName>();

        public int Count
        {
            get { return m_names.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_names.ToArray().GetEnumerator();
        }

        /// <summary>Names a range, given as a range or as a reference like "=Sheet1!$A$1:$B$2".</summary>
        public Name Add(object Name, object RefersTo, object Visible, object MacroType, object ShortcutKey, object Category,
            object NameLocal, object RefersToLocal, object CategoryLocal, object RefersToR1C1, object RefersToR1C1Local)
        {
            ExcelRange range = RefersTo as ExcelRange;
            ExcelName name = new ExcelName(this) { Name = (string)Name, Value = range == null ? (string)RefersTo : "=" + range.Address };
            // Excel redefines an existing name when Add is given the same name again. This stub
            // appends a second entry, so duplicates can build up.
            m_names.Add(name);
            return name;
        }

        public void Remove(ExcelName name)
        {
            m_names.Remove(name);
        }
    }

    internal class ExcelName : Name
    {
        private readonly ExcelNames m_names;

        public ExcelName(ExcelNames names)
        {
            m_names = names;
        }

        public string Name { get; set; }

        /// <summary>The reference, like "=Sheet1!$A$1:$B$2".</summary>
        public string Value { get; set; }

        /// <summary>The library never reads it.</summary>
        public Range RefersToRange
        {
            get { throw new NotSupportedException(); }
        }

        public void Delete()
        {
            m_names.Remove(this);
        }
    }
}
