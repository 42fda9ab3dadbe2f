// Stands in for Microsoft Word: an application that keeps its documents in memory (text, fields, variables,
// tables, pictures, paragraph styles, orientation), saves them as plain XML and opens them again. Tables are
// kept as Word keeps them, in the text: each cell ends with '\a' and each row with "\r\a". Its COM add-ins
// hold the Board add-in "BoardWordAddIn".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

namespace OfficeStandIns
{
    public class WordApplication : Application, Documents, Options
    {
        private readonly List<WordDocument> m_documents = new List<WordDocument>();
        private readonly OfficeAddIns m_addIns = new OfficeAddIns("BoardWordAddIn");

        public bool Visible { get; set; }

        public bool ScreenUpdating { get; set; } = true;

        public bool AllowFastSave { get; set; } = true;

        public Documents Documents
        {
            get { return this; }
        }

        public Options Options
        {
            get { return this; }
        }

        public COMAddIns COMAddIns
        {
            get { return m_addIns; }
        }

        /// <summary>Saving is done at once: nothing is left in the background.</summary>
        public int BackgroundSavingStatus
        {
            get { return 0; }
        }

        /// <summary>Printing is done at once: nothing is left in the background.</summary>
        public int BackgroundPrintingStatus
        {
            get { return 0; }
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (WordDocument document in m_documents.ToArray())
            {
                document.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            }
        }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return Opened(new WordDocument(this));
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            WordDocument document = new WordDocument(this);
            document.Load((string)FileName);
            return Opened(document);
        }

        public IEnumerator GetEnumerator()
        {
            return m_documents.GetEnumerator();
        }

        internal void Remove(WordDocument document)
        {
            m_documents.Remove(document);
        }

        private Document Opened(WordDocument document)
        {
            m_documents.Add(document);
            return document;
        }
    }

    internal class WordDocument : Document, PageSetup
    {
        public readonly StringBuilder Text = new StringBuilder();
        public readonly List<WordAnchor> Anchors = new List<WordAnchor>();
        private readonly WordVariables m_variables = new WordVariables();
        private string m_path;

        public WordDocument(WordApplication application)
        {
            Application = application;
        }

        public WordApplication Application { get; private set; }

        public bool Portrait { get; private set; } = true;

        /// <summary>How many times the document was printed.</summary>
        public int Printed { get; private set; }

        public Range Content
        {
            get { return new WordRange(this, 0, Text.Length); }
        }

        public Variables Variables
        {
            get { return m_variables; }
        }

        public InlineShapes InlineShapes
        {
            get { return new WordInlineShapes(this); }
        }

        public Styles Styles
        {
            get { return new WordStyles(this); }
        }

        public PageSetup PageSetup
        {
            get { return this; }
        }

        public void TogglePortrait()
        {
            Portrait = !Portrait;
        }

        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From,
            ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile,
            ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint, ref object PrintZoomColumn,
            ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
        {
            Printed++;
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            m_path = (string)FileName;
            Save();
        }

        /// <summary>Writes the text with its control characters (and backslashes) as \xNN, and what is anchored in it by position.</summary>
        public void Save()
        {
            new XElement("document", new XAttribute("portrait", Portrait),
                new XElement("text", Regex.Replace(Text.ToString(), @"[\x00-\x08\x0B-\x1F\\]", m => string.Format(@"\x{0:X2}", (int)m.Value[0]))),
                m_variables.Cast<WordVariable>().Select(v => new XElement("variable", new XAttribute("name", v.Name), v.Value)),
                Anchors.Select(a => a.ToXml())).Save(m_path);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (WordRange.Number(SaveChanges, 0) != 0)
            {
                Save();
            }
            Application.Remove(this);
        }

        /// <summary>No undo is kept.</summary>
        public void UndoClear()
        {
        }

        public void Load(string path)
        {
            m_path = path;
            XElement root = XElement.Load(path);
            Portrait = (bool)root.Attribute("portrait");
            Text.Append(Regex.Unescape(root.Element("text").Value));
            foreach (XElement variable in root.Elements("variable"))
            {
                object value = variable.Value;
                m_variables.Add((string)variable.Attribute("name"), ref value);
            }
            Anchors.AddRange(root.Elements().Select(e => WordAnchor.Load(this, e)).Where(a => a != null));
        }

        /// <summary>Puts a text in place of the characters from start to end; what was anchored there goes, what follows moves.</summary>
        public void Edit(int start, int end, string text)
        {
            Text.Remove(start, end - start).Insert(start, text);
            Anchors.RemoveAll(a => end > start && a.Start >= start && a.End <= end);
            foreach (WordAnchor anchor in Anchors)
            {
                anchor.Start = anchor.Start < start ? anchor.Start : anchor.Start >= end ? anchor.Start + text.Length - (end - start) : start + text.Length;
                anchor.End = anchor.End <= start ? anchor.End : anchor.End >= end ? anchor.End + text.Length - (end - start) : start + text.Length;
            }
        }

        /// <summary>What is anchored over the characters from start to end, in the text's order.</summary>
        public IEnumerable<T> Within<T>(int start, int end) where T : WordAnchor
        {
            return Anchors.OfType<T>().Where(a => a.Start < end && a.End > start || a.Start == start).OrderBy(a => a.Start);
        }
    }

    internal class WordRange : Range
    {
        private readonly WordDocument m_document;

        public WordRange(WordDocument document, int start, int end)
        {
            m_document = document;
            Start = start;
            End = end;
        }

        public int Start { get; set; }

        public int End { get; set; }

        public string Text
        {
            get
            {
                return m_document.Text.ToString(Start, End - Start);
            }
            set
            {
                m_document.Edit(Start, End, value);
                End = Start + value.Length;
            }
        }

        public Tables Tables
        {
            get { return new WordTables(m_document.Within<WordTable>(Start, End)); }
        }

        public Cells Cells
        {
            get { return new WordCells(m_document.Within<WordTable>(Start, End).SelectMany(t => t.Cells()).Where(c => c.Start < End && c.End >= Start)); }
        }

        public Fields Fields
        {
            get { return new WordFields(m_document, this); }
        }

        public Application Application
        {
            get { return m_document.Application; }
        }

        /// <summary>The paragraph style of the range's start ("Normal" when none was given).</summary>
        public object get_Style()
        {
            WordStyleRun run = m_document.Within<WordStyleRun>(Start, Start + 1).LastOrDefault();
            return run == null ? new WordStyle("Normal") : run.Style;
        }

        /// <summary>Gives the range's paragraphs a style, given as a style or by its name.</summary>
        public void set_Style(ref object prop)
        {
            string text = m_document.Text.ToString();
            int start = Start == 0 ? 0 : text.LastIndexOf('\r', Start - 1) + 1;
            int end = End < text.Length ? text.IndexOf('\r', End) : -1;
            m_document.Anchors.Add(new WordStyleRun(m_document)
            {
                Start = start, End = end < 0 ? text.Length : end + 1, Style = prop as WordStyle ?? new WordStyle(prop.ToString())
            });
        }

        public void SetRange(int Start, int End)
        {
            this.Start = Start;
            this.End = End;
        }

        public void Collapse(ref object Direction)
        {
            if (Number(Direction, (int)WdCollapseDirection.wdCollapseStart) == (int)WdCollapseDirection.wdCollapseEnd)
            {
                Start = End;
            }
            else
            {
                End = Start;
            }
        }

        public void InsertBefore(string Text)
        {
            m_document.Edit(Start, Start, Text);
            End += Text.Length;
        }

        public void InsertAfter(string Text)
        {
            m_document.Edit(End, End, Text);
            End += Text.Length;
        }

        /// <summary>Moves the end to the end of the document (the one unit kept), and the start too unless Extend is given as 1.</summary>
        public int EndOf(ref object Unit, ref object Extend)
        {
            int moved = m_document.Text.Length - End;
            End = m_document.Text.Length;
            if (Number(Extend, 0) == 0)
            {
                Start = End;
            }
            return moved;
        }

        /// <summary>Puts what the clipboard holds in place of the range: a picture, a table (text with tabs) or a text.</summary>
        public void Paste()
        {
            Image image = OfficeClipboard.Image();
            string text = image == null ? OfficeClipboard.Text().Replace("\r\n", "\r").Replace('\n', '\r') : "/";
            if (text.Contains("\t"))
            {
                text = string.Concat(text.TrimEnd('\r').Split('\r').Select(row => row.Replace('\t', '\a') + "\a\r\a"));
            }
            Text = text;
            if (image != null)
            {
                m_document.Anchors.Add(new WordPicture(m_document) { Start = Start, End = End, Picture = OfficeClipboard.Png(image) });
            }
            else if (text.EndsWith("\r\a"))
            {
                m_document.Anchors.Add(new WordTable(m_document) { Start = Start, End = End });
            }
        }

        /// <summary>Puts a break in place of the range ('\v' for a line break, '\f' for page and section breaks) and goes after it.</summary>
        public void InsertBreak(ref object Type)
        {
            Text = Number(Type, (int)WdBreakType.wdPageBreak) == (int)WdBreakType.wdLineBreak ? "\v" : "\f";
            Start = End;
        }

        /// <summary>An optional argument as a number (enums and booleans too), or a default when it is missing.</summary>
        public static int Number(object value, int missing)
        {
            return value == null || value is Missing ? missing : Convert.ToInt32(value);
        }
    }

    /// <summary>Something kept over characters of a document's text, moving with them.</summary>
    internal abstract class WordAnchor
    {
        protected WordAnchor(WordDocument document)
        {
            Document = document;
        }

        public WordDocument Document { get; private set; }

        public int Start { get; set; }

        public int End { get; set; }

        public Range Range
        {
            get { return new WordRange(Document, Start, End); }
        }

        public XElement ToXml()
        {
            return new XElement(GetType().Name, new XAttribute("start", Start), new XAttribute("end", End), Details());
        }

        protected abstract object[] Details();

        public static WordAnchor Load(WordDocument document, XElement element)
        {
            WordAnchor anchor;
            switch (element.Name.LocalName)
            {
                case "WordField":
                    anchor = new WordField(document);
                    break;
                case "WordTable":
                    anchor = new WordTable(document)
                    {
                        ID = (string)element.Attribute("id"), AllowPageBreaks = (bool)element.Attribute("allowPageBreaks"),
                        HeadingRows = element.Elements("headingRow").Select(r => (int)r).ToList()
                    };
                    break;
                case "WordPicture":
                    anchor = new WordPicture(document) { AlternativeText = (string)element.Attribute("alternativeText"), Picture = Convert.FromBase64String(element.Value) };
                    break;
                case "WordStyleRun":
                    anchor = new WordStyleRun(document) { Style = new WordStyle((string)element.Attribute("style")) };
                    break;
                default:
                    return null;
            }
            anchor.Start = (int)element.Attribute("start");
            anchor.End = (int)element.Attribute("end");
            return anchor;
        }
    }

    /// <summary>A field: its code is the text it is anchored over.</summary>
    internal class WordField : WordAnchor, Field
    {
        public WordField(WordDocument document)
            : base(document)
        {
        }

        public Range Code
        {
            get
            {
                return Range;
            }
            set
            {
                int start = Start;
                Document.Edit(Start, End, value.Text);
                Start = start;
                End = start + value.Text.Length;
                Document.Anchors.Add(this);
            }
        }

        protected override object[] Details()
        {
            return new object[0];
        }
    }

    internal class WordTable : WordAnchor, Table
    {
        public WordTable(WordDocument document)
            : base(document)
        {
        }

        public bool AllowPageBreaks { get; set; } = true;

        public string ID { get; set; }

        /// <summary>The 1-based rows repeated as headings on each page.</summary>
        public List<int> HeadingRows { get; set; } = new List<int>();

        public Rows Rows
        {
            get { return new WordRows(this); }
        }

        public Columns Columns
        {
            get { return new WordColumns(this); }
        }

        public int RowCount
        {
            get { return Range.Text.Split(new[] { "\r\a" }, StringSplitOptions.None).Length - 1; }
        }

        public int ColumnCount
        {
            get { return Range.Text.Split(new[] { "\r\a" }, StringSplitOptions.None)[0].Count(c => c == '\a'); }
        }

        /// <summary>The cells, row by row: the text of each one up to its '\a'.</summary>
        public IEnumerable<WordCell> Cells()
        {
            int start = Start;
            for (int end = Document.Text.ToString().IndexOf('\a', start); end >= 0 && end < End; end = Document.Text.ToString().IndexOf('\a', start))
            {
                if (Document.Text[start] != '\r' || end != start + 1)
                {
                    yield return new WordCell(Document, start, end);
                }
                start = end + 1;
            }
        }

        protected override object[] Details()
        {
            return new object[] { new XAttribute("id", ID ?? ""), new XAttribute("allowPageBreaks", AllowPageBreaks), HeadingRows.Select(r => new XElement("headingRow", r)) };
        }
    }

    internal class WordPicture : WordAnchor, InlineShape
    {
        public WordPicture(WordDocument document)
            : base(document)
        {
        }

        public string AlternativeText { get; set; } = "";

        /// <summary>The picture as its file's bytes.</summary>
        public byte[] Picture { get; set; }

        protected override object[] Details()
        {
            return new object[] { new XAttribute("alternativeText", AlternativeText), Convert.ToBase64String(Picture) };
        }
    }

    internal class WordStyleRun : WordAnchor
    {
        public WordStyleRun(WordDocument document)
            : base(document)
        {
        }

        public WordStyle Style { get; set; }

        protected override object[] Details()
        {
            return new object[] { new XAttribute("style", Style.Name) };
        }
    }

    internal class WordStyle : Style
    {
        public WordStyle(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>The paragraph styles: one by its name (or its number), or those the document's paragraphs have.</summary>
    internal class WordStyles : Styles
    {
        private readonly WordDocument m_document;

        public WordStyles(WordDocument document)
        {
            m_document = document;
        }

        public Style this[object Index]
        {
            get { return new WordStyle(Index.ToString()); }
        }

        public IEnumerator GetEnumerator()
        {
            return m_document.Anchors.OfType<WordStyleRun>().Select(r => r.Style.Name).Distinct().Select(n => new WordStyle(n)).GetEnumerator();
        }
    }

    internal class WordCell : WordAnchor, Cell
    {
        public WordCell(WordDocument document, int start, int end)
            : base(document)
        {
            Start = start;
            End = end;
        }

        protected override object[] Details()
        {
            return new object[0];
        }
    }

    internal class WordRow : Row
    {
        private readonly WordTable m_table;
        private readonly int m_index;

        public WordRow(WordTable table, int index)
        {
            m_table = table;
            m_index = index;
        }

        /// <summary>-1 when the row is repeated as a heading on each page, 0 otherwise.</summary>
        public int HeadingFormat
        {
            get
            {
                return m_table.HeadingRows.Contains(m_index) ? -1 : 0;
            }
            set
            {
                m_table.HeadingRows.Remove(m_index);
                if (value != 0)
                {
                    m_table.HeadingRows.Add(m_index);
                }
            }
        }
    }

    internal class WordRows : Rows
    {
        private readonly WordTable m_table;

        public WordRows(WordTable table)
        {
            m_table = table;
        }

        public Row this[int Index]
        {
            get { return new WordRow(m_table, Index); }
        }

        public IEnumerator GetEnumerator()
        {
            return Enumerable.Range(1, m_table.RowCount).Select(i => this[i]).GetEnumerator();
        }
    }

    /// <summary>A column: widths are not kept, so there is nothing to fit.</summary>
    internal class WordColumn : Column
    {
        public void AutoFit()
        {
        }
    }

    internal class WordColumns : Columns
    {
        private readonly WordTable m_table;

        public WordColumns(WordTable table)
        {
            m_table = table;
        }

        public Column this[int Index]
        {
            get { return new WordColumn(); }
        }

        public IEnumerator GetEnumerator()
        {
            return Enumerable.Range(1, m_table.ColumnCount).Select(i => this[i]).GetEnumerator();
        }
    }

    internal class WordCells : Cells
    {
        private readonly List<WordCell> m_cells;

        public WordCells(IEnumerable<WordCell> cells)
        {
            m_cells = cells.ToList();
        }

        public Cell this[int Index]
        {
            get { return m_cells[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_cells.GetEnumerator();
        }
    }

    internal class WordTables : Tables
    {
        private readonly List<WordTable> m_tables;

        public WordTables(IEnumerable<WordTable> tables)
        {
            m_tables = tables.ToList();
        }

        public Table this[int Index]
        {
            get { return m_tables[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_tables.GetEnumerator();
        }
    }

    internal class WordFields : Fields
    {
        private readonly WordDocument m_document;
        private readonly WordRange m_range;

        public WordFields(WordDocument document, WordRange range)
        {
            m_document = document;
            m_range = range;
        }

        public IEnumerator GetEnumerator()
        {
            return m_document.Within<WordField>(m_range.Start, m_range.End).GetEnumerator();
        }

        /// <summary>Puts a field with the code Text in place of Range.</summary>
        public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            Range.Text = Text as string ?? "";
            WordRange range = (WordRange)Range;
            WordField field = new WordField(m_document) { Start = range.Start, End = range.End };
            m_document.Anchors.Add(field);
            return field;
        }
    }

    internal class WordInlineShapes : InlineShapes
    {
        private readonly WordDocument m_document;

        public WordInlineShapes(WordDocument document)
        {
            m_document = document;
        }

        public IEnumerator GetEnumerator()
        {
            return m_document.Anchors.OfType<WordPicture>().OrderBy(p => p.Start).GetEnumerator();
        }

        /// <summary>Puts the picture of a file (its character is '/') in place of Range, or at the start of the document; Range stays as it was.</summary>
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            WordRange at = Range as WordRange;
            WordRange range = at == null ? new WordRange(m_document, 0, 0) : new WordRange(m_document, at.Start, at.End);
            range.Text = "/";
            WordPicture picture = new WordPicture(m_document) { Start = range.Start, End = range.End, Picture = File.ReadAllBytes(FileName) };
            m_document.Anchors.Add(picture);
            return picture;
        }
    }

    internal class WordVariables : Variables
    {
        private readonly List<WordVariable> m_variables = new List<WordVariable>();

        public IEnumerator GetEnumerator()
        {
            return m_variables.GetEnumerator();
        }

        public Variable Add(string Name, ref object Value)
        {
            WordVariable variable = new WordVariable { Name = Name, Value = (string)Value };
            m_variables.Add(variable);
            return variable;
        }
    }

    internal class WordVariable : Variable
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
