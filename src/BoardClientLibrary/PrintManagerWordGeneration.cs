using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using BoardBaseClasses;
using Word = Microsoft.Office.Interop.Word;

namespace BoardClientLibrary
{
    /// <summary>
    /// The document of the Word export: a new one for each file, and the content of each printed control.
    /// </summary>
    public partial class PrintManagerWord
    {
        /// <summary>
        /// The controls whose XAML goes with their picture, so that the Board add-in can refresh it.
        /// </summary>
        private static readonly string[] m_refreshableControls = { "DataViewControl", "ChartControl", "CockpitControl", "BubbleChart3DControl", "NewChartControl", "HeatmapControl", "TreemapControl" };

        /// <summary>
        /// Starts Word the first time (hidden when the document is saved to a file or broadcast), then opens a new
        /// document, on the screen's Word template when it exists, with the range at its start.
        /// </summary>
        private void NewWordDoc()
        {
            // Template and output path are read only when Word starts, and later documents reuse
            // them. A template path whose file is missing falls back to no template.
            if (m_word == null)
            {
                m_templatePath = m_screen.SaveTemplateDOCFilePath;
                FileCreationPath = m_screen.SaveDOCFilePath;

                if (!string.IsNullOrEmpty(m_templatePath) && !File.Exists(m_templatePath))
                {
                    m_templatePath = string.Empty;
                }

                // Word is shown only when neither broadcasting nor saving to a file.
                m_isWordVisible = !m_isBroadCasting && string.IsNullOrEmpty(FileCreationPath);
                StartWordInstance();
            }

            // A new editor is created per document, because CleanEnvironment sets it to null.
            m_rtfEditor = new RichTextBox();
            ((Word.Application)m_word).Visible = m_isWordVisible;

            object template = string.IsNullOrEmpty(m_templatePath) ? Type.Missing : (object)m_templatePath;
            object missing = Type.Missing;
            m_doc = ((Word.Application)m_word).Documents.Add(ref template, ref missing, ref missing, ref missing);
            m_range = m_doc.Content;
            // Reset so that the new document's first control gets no page break.
            m_firstPageGenerated = false;
        }

        /// <summary>
        /// Writes a control at the range: its title, then the pager's member, the text of a text control or a
        /// picture of the control, then its annotation when the screen prints them.
        /// </summary>
        private void GenerateWordCoreForElement(FrameworkElement element)
        {
            // Null and INotPrintable elements add nothing, not even a title.
            if (element == null || element is BoardUtilities.INotPrintable)
            {
                return;
            }

            string typeName = element.GetType().Name;
            // A pager writes its FullDescription instead of a title.
            if (element is BoardBaseControl && typeName != "PagerControl")
            {
                WriteText(ReportingUtilities.GetElementTitle(element) + "\r");
            }

            if (typeName == "PagerControl")
            {
                // Read by reflection by name, so a type lacking the property writes nothing here.
                PropertyInfo fullDescription = element.GetType().GetProperty("FullDescription");
                if (fullDescription != null)
                {
                    WriteText((string)fullDescription.GetValue(element, null) + "\r");
                }
            }
            else if (typeName == "RtfControl")
            {
                PropertyInfo editor = element.GetType().GetProperty("Editor");
                if (editor != null)
                {
                    PasteRichText((RichTextBox)editor.GetValue(element, null));
                }
            }
            else
            {
                // Arranged at its current size so the picture matches what is on screen.
                element.Arrange(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
                // Other controls get only a picture, with null XAML.
                string xaml = Array.IndexOf(m_refreshableControls, typeName) >= 0 || element is IBoardValueOwner ? XamlWriter.Save(element) : null;
                BoardClientUtils.InsertImageInDocument(m_doc, m_range, ReportingUtilities.GetImageSourceFromControl(element, true), xaml);
                MoveRangeToEnd();
            }

            BoardBaseControl control = element as BoardBaseControl;
            if (control != null && !string.IsNullOrEmpty(control.ConfigurationProperties.Annotation) && m_screen.PrintAnnotations)
            {
                WriteText("\r");
                try
                {
                    // An annotation that does not load as a Section is written as plain text.
                    Section section = (Section)ReportingUtilities.LoadAnnotation(control.ConfigurationProperties.Annotation);
                    m_rtfEditor.Document = new FlowDocument(section);
                    PasteRichText(m_rtfEditor);
                }
                catch
                {
                    WriteText(control.ConfigurationProperties.Annotation);
                }
            }
        }

        private void WriteText(string text)
        {
            m_range.InsertAfter(text);
            MoveRangeToEnd();
        }

        private void PasteRichText(RichTextBox editor)
        {
            // Copying through the clipboard replaces its contents, which are cleared after
            // pasting.
            editor.SelectAll();
            editor.Copy();
            m_range.Paste();
            Clipboard.Clear();
            MoveRangeToEnd();
        }

        private void MoveRangeToEnd()
        {
            object end = Word.WdCollapseDirection.wdCollapseEnd;
            // Re-reads the whole content so the range sits at the document end after any
            // insertion.
            m_range = m_doc.Content;
            m_range.Collapse(ref end);
        }
    }
}
