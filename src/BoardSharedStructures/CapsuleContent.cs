using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// The tile that stands for a capsule in the web and mobile clients, with its preview image.
    /// </summary>
    [Serializable]
    public class CapsuleTileProperties
    {
        public string Title { get; set; }

        /// <summary>
        /// The preview image, as the bytes of an image file.
        /// </summary>
        public byte[] PreviewImage { get; set; }
    }

    /// <summary>
    /// An image of a capsule: its file name and when it was last changed.
    /// </summary>
    [Serializable]
    public class MediaMetaData
    {
        public MediaMetaData(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }
        public DateTime LastModified { get; set; }
    }

    /// <summary>
    /// A database of a capsule to be named anew.
    /// </summary>
    [Serializable]
    public class RenameDatabaseName
    {
        public string OldDbName { get; set; }
        public string NewDbName { get; set; }
    }

    /// <summary>
    /// A print template: the page settings and the six header and footer cells.
    /// </summary>
    [Serializable]
    public class PrintTemplateData
    {
        public PrintTemplateData(TemplatePageContent templatePage, List<TemplateCellContent> templateCells)
        {
            TemplatePage = templatePage;
            TemplateCells = templateCells;
        }

        public TemplatePageContent TemplatePage { get; set; }
        public List<TemplateCellContent> TemplateCells { get; set; }
    }

    /// <summary>
    /// The page settings of a print template.
    /// </summary>
    [Serializable]
    public class TemplatePageContent
    {
    }

    /// <summary>
    /// A cell of a print template's header or footer: where it is and its text, in which @Title and @PageNumber are replaced.
    /// </summary>
    [Serializable]
    public class TemplateCellContent
    {
        public TemplateCellPositionEnum TemplateCellPosition { get; set; }
        public string CellTextContent { get; set; }
    }

    public enum TemplateCellPositionEnum
    {
        Header_Left,
        Header_Center,
        Header_Right,
        Footer_Left,
        Footer_Center,
        Footer_Right
    }
}
