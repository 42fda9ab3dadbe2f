// Stands in for Microsoft Word: an application that keeps its documents in memory (text, variables and
// pictures), saves them as plain XML and opens them again. Its COM add-ins hold the Board add-in "BoardWordAddIn".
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

        /// <summary>Closes the documents without saving: the library quits without saving.</summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            m_documents.Clear();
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

    internal class WordDocument : Document
    {
        public readonly StringBuilder Text = new StringBuilder();
        public readonly List<WordPicture> Pictures = new List<WordPicture>();
        private readonly WordVariables m_variables = new WordVariables();
        private string m_path;

        public WordDocument(WordApplication application)
        {
            Application = application;
        }

        public WordApplication Application { get; private set; }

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

        /// <summary>The stand-in has no printer: nothing is printed.</summary>
        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From,
            ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile,
            ref object Collate, ref object ActivePrinterMacGX, ref object ManualDuplexPrint, ref object PrintZoomColumn,
            ref object PrintZoomRow, ref object PrintZoomPaperWidth, ref object PrintZoomPaperHeight)
        {
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            m_path = (string)FileName;
            Save();
        }

        /// <summary>Writes the text with its control characters (and backslashes) as \xNN, the variables and the pictures by position.</summary>
        public void Save()
        {
            new XElement("document",
                new XElement("text", Regex.Replace(Text.ToString(), @"[\x00-\x08\x0B-\x1F\\]", m => string.Format(@"\x{0:X2}", (int)m.Value[0]))),
                m_variables.Cast<WordVariable>().Select(v => new XElement("variable", new XAttribute("name", v.Name), v.Value)),
                Pictures.Select(p => p.ToXml())).Save(m_path);
        }

        /// <summary>Closes without saving: the library closes with wdDoNotSaveChanges.</summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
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
            Text.Append(Regex.Unescape(root.Element("text").Value));
            foreach (XElement variable in root.Elements("variable"))
            {
                object value = variable.Value;
                m_variables.Add((string)variable.Attribute("name"), ref value);
            }
            Pictures.AddRange(root.Elements("picture").Select(WordPicture.Load));
        }

        /// <summary>Puts a text in place of the characters from start to end; the pictures there go, those after move.</summary>
        public void Edit(int start, int end, string text)
        {
            Text.Remove(start, end - start).Insert(start, text);
            Pictures.RemoveAll(p => end > start && p.Start >= start && p.End <= end);
            foreach (WordPicture picture in Pictures)
            {
                picture.Start = picture.Start < start ? picture.Start : picture.Start >= end ? picture.Start + text.Length - (end - start) : start + text.Length;
                picture.End = picture.End <= start ? picture.End : picture.End >= end ? picture.End + text.Length - (end - start) : start + text.Length;
            }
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

        /// <summary>The library never reads it.</summary>
        public Tables Tables
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>The library never reads it.</summary>
        public Cells Cells
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>The library never reads it.</summary>
        public Fields Fields
        {
            get { throw new NotSupportedException(); }
        }

        public Application Application
        {
            get { return m_document.Application; }
        }

        /// <summary>The library never calls it.</summary>
        public object get_Style()
        {
            throw new NotSupportedException();
        }

        /// <summary>The library never calls it.</summary>
        public void set_Style(ref object prop)
        {
            throw new NotSupportedException();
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

        /// <summary>The library never calls it.</summary>
        public int EndOf(ref object Unit, ref object Extend)
        {
            throw new NotSupportedException();
        }

        /// <summary>Puts what the clipboard holds in place of the range: a picture or a text.</summary>
        public void Paste()
        {
            Image image = OfficeClipboard.Image();
            Text = image == null ? OfficeClipboard.Text().Replace("\r\n", "\r").Replace('\n', '\r') : "/";
            if (image != null)
            {
                m_document.Pictures.Add(new WordPicture { Start = Start, End = End, Picture = OfficeClipboard.Png(image) });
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

    /// <summary>A picture (its file's bytes) over characters of a document's text, moving with them.</summary>
    internal class WordPicture : InlineShape
    {
        public int Start { get; set; }

        public int End { get; set; }

        public string AlternativeText { get; set; } = "";

        public byte[] Picture { get; set; }

        public XElement ToXml()
        {
            return new XElement("picture", new XAttribute("start", Start), new XAttribute("end", End), new XAttribute("alternativeText", AlternativeText), Convert.ToBase64String(Picture));
        }

        public static WordPicture Load(XElement element)
        {
            return new WordPicture
            {
                Start = (int)element.Attribute("start"), End = (int)element.Attribute("end"),
                AlternativeText = (string)element.Attribute("alternativeText"), Picture = Convert.FromBase64String(element.Value)
            };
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
            return m_document.Pictures.OrderBy(p => p.Start).GetEnumerator();
        }

        /// <summary>Puts the picture of a file (its character is '/') in place of Range, or at the start of the document; Range stays as it was.</summary>
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            WordRange at = Range as WordRange;
            WordRange range = at == null ? new WordRange(m_document, 0, 0) : new WordRange(m_document, at.Start, at.End);
            range.Text = "/";
            WordPicture picture = new WordPicture { Start = range.Start, End = range.End, Picture = File.ReadAllBytes(FileName) };
            m_document.Pictures.Add(picture);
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
