// Stands in for Microsoft PowerPoint: an application that keeps its presentations in memory (slides with their
// shapes, texts, pictures and notes; tags), saves them as plain XML and opens them again. Its COM add-ins hold
// the Board add-in "BoardPowerPointAddIn".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

namespace OfficeStandIns
{
    public class PowerPointApplication : Application, Presentations
    {
        private readonly List<PowerPointPresentation> m_presentations = new List<PowerPointPresentation>();
        private readonly OfficeAddIns m_addIns = new OfficeAddIns("BoardPowerPointAddIn");

        public Presentations Presentations
        {
            get { return this; }
        }

        public PpWindowState WindowState { get; set; }

        public MsoTriState Visible { get; set; }

        public COMAddIns COMAddIns
        {
            get { return m_addIns; }
        }

        public void Quit()
        {
            m_presentations.Clear();
        }

        /// <summary>
        /// WithWindow is ignored in this stub; PowerPoint opens no window for the presentation when
        /// it is false.
        /// </summary>
        public Presentation Add(MsoTriState WithWindow)
        {
            return Opened(new PowerPointPresentation(this));
        }

        /// <summary>
        /// Reads only the XML that Save writes, not a PowerPoint file, and ignores ReadOnly,
        /// Untitled and WithWindow, which PowerPoint honours.
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            PowerPointPresentation presentation = new PowerPointPresentation(this);
            presentation.Load(FileName);
            return Opened(presentation);
        }

        internal void Remove(PowerPointPresentation presentation)
        {
            m_presentations.Remove(presentation);
        }

        private Presentation Opened(PowerPointPresentation presentation)
        {
            m_presentations.Add(presentation);
            return presentation;
        }
    }

    internal class PowerPointPresentation : Presentation, Slides, Tags, PrintOptions
    {
        private readonly PowerPointApplication m_application;
        private readonly List<PowerPointSlide> m_slides = new List<PowerPointSlide>();
        private readonly Dictionary<string, string> m_tags = new Dictionary<string, string>();
        private string m_path;

        public PowerPointPresentation(PowerPointApplication application)
        {
            m_application = application;
        }

        /// <summary>The file of the template applied, whose design the presentation takes.</summary>
        public string Template { get; private set; }

        public Slides Slides
        {
            get { return this; }
        }

        public Tags Tags
        {
            get { return this; }
        }

        public PrintOptions PrintOptions
        {
            get { return this; }
        }

        public MsoTriState PrintInBackground { get; set; }

        public int Count
        {
            get { return m_slides.Count; }
        }

        /// <summary>A tag's value ("" when there is none); names are kept upper case, as PowerPoint keeps them.</summary>
        public string this[string Name]
        {
            get
            {
                string value;
                return m_tags.TryGetValue(Name.ToUpperInvariant(), out value) ? value : "";
            }
        }

        public void Add(string Name, string Value)
        {
            m_tags[Name.ToUpperInvariant()] = Value;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_tags.Keys.GetEnumerator();
        }

        /// <summary>A slide at a 1-based position, with the title and body placeholders of its layout.</summary>
        public Slide Add(int Index, PpSlideLayout Layout)
        {
            // Every layout gets the same two placeholders here, unlike PowerPoint, where the
            // layout decides them and a blank layout has none.
            PowerPointSlide slide = new PowerPointSlide { Layout = Layout };
            slide.Items.Add(new PowerPointShape { Left = 36, Top = 36, Width = 648, Height = 90 });
            slide.Items.Add(new PowerPointShape { Left = 36, Top = 144, Width = 648, Height = 360 });
            m_slides.Insert(Index - 1, slide);
            return slide;
        }

        /// <summary>
        /// Only the file name is kept in this stub; PowerPoint applies the template's design to the
        /// slides.
        /// </summary>
        public void ApplyTemplate(string FileName)
        {
            Template = FileName;
        }

        /// <summary>The stand-in has no printer: nothing is printed.</summary>
        public void PrintOut(int From, int To, string PrintToFile, int Copies, MsoTriState Collate)
        {
        }

        /// <summary>
        /// FileFormat and EmbedTrueTypeFonts are ignored: the stub always writes its own XML,
        /// whereas PowerPoint writes the format asked for.
        /// </summary>
        public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
        {
            m_path = FileName;
            Save();
        }

        public void Save()
        {
            new XElement("presentation", Template == null ? null : new XAttribute("template", Template),
                m_tags.Select(t => new XElement("tag", new XAttribute("name", t.Key), t.Value)),
                m_slides.Select(s => new XElement("slide", new XAttribute("layout", s.Layout), s.Items.Items.Select(p => p.ToXml()),
                    new XElement("notes", s.NotesPage.Shapes[2].TextFrame.TextRange.Text)))).Save(m_path);
        }

        public void Close()
        {
            m_application.Remove(this);
        }

        public void Load(string path)
        {
            m_path = path;
            XElement root = XElement.Load(path);
            Template = (string)root.Attribute("template");
            foreach (XElement tag in root.Elements("tag"))
            {
                m_tags[(string)tag.Attribute("name")] = tag.Value;
            }
            foreach (XElement element in root.Elements("slide"))
            {
                PowerPointSlide slide = new PowerPointSlide { Layout = (PpSlideLayout)Enum.Parse(typeof(PpSlideLayout), (string)element.Attribute("layout")) };
                slide.Items.Items.AddRange(element.Elements("shape").Select(PowerPointShape.Load));
                slide.NotesPage.Shapes[2].TextFrame.TextRange.Text = element.Element("notes").Value;
                m_slides.Add(slide);
            }
        }
    }

    internal class PowerPointSlide : Slide
    {
        public PowerPointShapes Items { get; } = new PowerPointShapes();

        public Shapes Shapes
        {
            get { return Items; }
        }

        public NotesPage NotesPage { get; } = new PowerPointNotesPage();

        public PpSlideLayout Layout { get; set; }
    }

    /// <summary>A slide's notes page: the slide's picture, then the notes' text.</summary>
    internal class PowerPointNotesPage : NotesPage
    {
        public PowerPointNotesPage()
        {
            Shapes.Add(new PowerPointShape());
            Shapes.Add(new PowerPointShape());
        }

        public PowerPointShapes Shapes { get; } = new PowerPointShapes();

        Shapes NotesPage.Shapes
        {
            get { return Shapes; }
        }
    }

    internal class PowerPointShapes : Shapes, ShapeRange
    {
        public readonly List<PowerPointShape> Items = new List<PowerPointShape>();

        /// <summary>
        /// Gives the first shape in this stub, whatever it is; PowerPoint gives the title
        /// placeholder and fails when the slide has none.
        /// </summary>
        public Shape Title
        {
            get { return Items[0]; }
        }

        public Shape this[object Index]
        {
            get { return Items[Convert.ToInt32(Index) - 1]; }
        }

        public void Add(PowerPointShape shape)
        {
            Items.Add(shape);
        }

        /// <summary>Adds the clipboard's picture, at its size, or else its text; gives the shape added.</summary>
        public ShapeRange Paste()
        {
            Image image = OfficeClipboard.Image();
            PowerPointShape shape = new PowerPointShape();
            if (image == null)
            {
                shape.Text = OfficeClipboard.Text();
            }
            else
            {
                shape.Picture = OfficeClipboard.Png(image);
                shape.Width = image.Width * 72f / image.HorizontalResolution;
                shape.Height = image.Height * 72f / image.VerticalResolution;
            }
            Items.Add(shape);
            PowerPointShapes pasted = new PowerPointShapes();
            pasted.Add(shape);
            return pasted;
        }
    }

    /// <summary>A shape with a text, or a picture (PNG).</summary>
    internal class PowerPointShape : Shape, TextFrame, TextRange
    {
        public float Left { get; set; }

        public float Top { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public string AlternativeText { get; set; } = "";

        public string Text { get; set; } = "";

        public byte[] Picture { get; set; }

        public TextFrame TextFrame
        {
            get { return this; }
        }

        public TextRange TextRange
        {
            get { return this; }
        }

        /// <summary>Puts the clipboard's text in place of the text.</summary>
        public TextRange Paste()
        {
            Text = OfficeClipboard.Text();
            return this;
        }

        /// <summary>The paragraphs.</summary>
        public IEnumerator GetEnumerator()
        {
            return Text.Split('\r').GetEnumerator();
        }

        public XElement ToXml()
        {
            return new XElement("shape", new XAttribute("left", Left), new XAttribute("top", Top), new XAttribute("width", Width), new XAttribute("height", Height), new XAttribute("alternativeText", AlternativeText),
                Picture == null ? null : new XAttribute("picture", Convert.ToBase64String(Picture)), Text);
        }

        public static PowerPointShape Load(XElement element)
        {
            return new PowerPointShape
            {
                Left = (float)element.Attribute("left"), Top = (float)element.Attribute("top"), Width = (float)element.Attribute("width"), Height = (float)element.Attribute("height"),
                Picture = element.Attribute("picture") == null ? null : Convert.FromBase64String((string)element.Attribute("picture")), Text = element.Value,
                AlternativeText = (string)element.Attribute("alternativeText") ?? ""
            };
        }
    }
}
