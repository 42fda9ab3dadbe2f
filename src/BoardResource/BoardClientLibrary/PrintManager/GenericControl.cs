/*
 * A TextBlock that also carries a screen Guid, a Visual, an annotation and a title. The
 * constructor sets all four along with the font size in one call. The properties are plain get/set
 * wrappers over their backing fields with no validation, so null or empty values are stored as
 * given.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;

namespace BoardClientLibrary
{
    public class GenericControl : TextBlock
    {
        private Visual m_ContainedControl;
        private string m_Annotation;
        private string m_Title;
        private System.Guid m_ScreenID;

        public Visual ContainedControl
        {
            get { return m_ContainedControl; }
            set { m_ContainedControl = value; }
        }

        public string Annotation
        {
            get { return m_Annotation; }
            set { m_Annotation = value; }
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public System.Guid ScreenID
        {
            get { return m_ScreenID; }
            set { m_ScreenID = value; }
        }
                


        public GenericControl(System.Guid screenID, Visual containedControl, string annotation, string title, double fontSize)
        {
            ScreenID = screenID;
            // The Visual is only kept as a reference; nothing here adds it to the TextBlock's
            // content or visual tree.
            ContainedControl = containedControl;
            Annotation = annotation;
            Title = title;
            this.FontSize = fontSize;
            // Text is set to a single space rather than left empty.
            Text = " ";
        }
        
       
    }
}
