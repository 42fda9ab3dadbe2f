/*
 * Holds a Layout and a settings string as a plain mutable pair, with no validation on either
 * property.
 */
using BoardSharedStructures;

namespace BoardClientLibrary
{
    public class WordTableProperties
    {
        private Layout m_layout;
        private string m_xamlSettings;

        public Layout Layout
        {
            get { return m_layout; }
            set { m_layout = value; }
        }

        /// <summary>
        /// Kept exactly as assigned, including null; nothing here parses it.
        /// </summary>
        public string XamlSettings
        {
            get { return m_xamlSettings; }
            set { m_xamlSettings = value; }
        }
    }
}
