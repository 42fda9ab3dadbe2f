// Stand-in for Infragistics' Infragistics.Windows.Reporting (assembly InfragisticsWPF4.Reporting.v12.1): a report
// made of sections that each show a visual over as many pages as it needs, with page header and footer templates;
// printed, exported to XPS or previewed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using Infragistics.Windows.Reporting.Events;

namespace Infragistics.Windows.Reporting
{
    /// <summary>
    /// What repeats on the pages: with Sections, the page header and footer of a section are on each of its pages.
    /// </summary>
    public enum RepeatType
    {
        Sections
    }

    /// <summary>
    /// How content wider than the page is laid out: over several pages side by side.
    /// </summary>
    public enum HorizontalPaginationMode
    {
        Mosaic
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    public enum OutputFormat
    {
        XPS
    }

    /// <summary>
    /// Page and printer settings of a report. Without a PageSize the page is the printer's paper, or A4.
    /// </summary>
    public class ReportSettings
    {
        public RepeatType RepeatType { get; set; }

        public HorizontalPaginationMode HorizontalPaginationMode { get; set; }

        public PageOrientation PageOrientation { get; set; }

        public PrintQueue PrintQueue { get; set; }

        public Thickness Margin { get; set; }

        public Size PageSize { get; set; }

        /// <summary>
        /// The pages made: from the first up to PageTo; a PageTo of 0 (the default) makes them all.
        /// </summary>
        public PageRange PageRange { get; set; }
    }

    /// <summary>
    /// A section that shows a visual: through PageContentTemplate (whose data is the visual) when there is one,
    /// the visual itself otherwise.
    /// </summary>
    public class EmbeddedVisualReportSection
    {
        public EmbeddedVisualReportSection(Visual sourceVisual)
        {
            SourceVisual = sourceVisual;
        }

        public Visual SourceVisual { get; private set; }

        public DataTemplate PageContentTemplate { get; set; }

        public DataTemplate PageHeaderTemplate { get; set; }

        public object PageHeader { get; set; }

        public DataTemplate PageFooterTemplate { get; set; }

        public object PageFooter { get; set; }

        // The pages of this section, left to right and then top to bottom.
        internal IEnumerable<ReportPagePresenter> CreatePages(Size area)
        {
            Visual content = SourceVisual;
            if (PageContentTemplate != null)
            {
                var root = (FrameworkElement)PageContentTemplate.LoadContent();
                root.DataContext = SourceVisual;
                content = root;
            }

            var element = content as UIElement;
            Size size = element != null ? element.RenderSize : new Size();
            if (element != null && (size.Width == 0 || size.Height == 0))
            {
                element.Measure(new Size(area.Width, double.PositiveInfinity));
                element.Arrange(new Rect(element.DesiredSize));
                element.UpdateLayout();
                size = element.RenderSize;
            }

            var first = new ReportPagePresenter(this, area);
            double bodyHeight = Math.Max(first.BodyHeight, 1);
            int columns = Math.Max(1, (int)Math.Ceiling(size.Width / area.Width));
            int rows = Math.Max(1, (int)Math.Ceiling(size.Height / bodyHeight));
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    var page = row == 0 && column == 0 ? first : new ReportPagePresenter(this, area);
                    page.SetBody(new VisualBrush(content)
                    {
                        ViewboxUnits = BrushMappingMode.Absolute,
                        Viewbox = new Rect(column * area.Width, row * bodyHeight, area.Width, bodyHeight),
                        Stretch = Stretch.Fill
                    });
                    yield return page;
                }
            }
        }
    }

    /// <summary>
    /// One page of a section: its header, its part of the content and its footer.
    /// </summary>
    public class ReportPagePresenter : DockPanel
    {
        public static readonly DependencyProperty PageNumberProperty =
            DependencyProperty.Register("PageNumber", typeof(int), typeof(ReportPagePresenter));

        private readonly Border body = new Border();

        internal ReportPagePresenter(EmbeddedVisualReportSection section, Size area)
        {
            Section = section;
            Width = area.Width;
            Height = area.Height;
            AddPart(section.PageHeaderTemplate, section.PageHeader, Dock.Top);
            AddPart(section.PageFooterTemplate, section.PageFooter, Dock.Bottom);
            Children.Add(body);
            Measure(area);
            Arrange(new Rect(area));
        }

        public int PageNumber
        {
            get { return (int)GetValue(PageNumberProperty); }
            set { SetValue(PageNumberProperty, value); }
        }

        public EmbeddedVisualReportSection Section { get; private set; }

        internal double BodyHeight
        {
            get { return body.RenderSize.Height; }
        }

        internal void SetBody(Brush content)
        {
            body.Background = content;
        }

        private void AddPart(DataTemplate template, object content, Dock dock)
        {
            if (template == null && content == null)
                return;
            var part = new ContentPresenter { ContentTemplate = template, Content = content };
            SetDock(part, dock);
            Children.Add(part);
        }
    }

    /// <summary>
    /// A report: its sections, one after the other, make the pages numbered from 1.
    /// </summary>
    public class Report
    {
        // A4 in device-independent pixels.
        private static readonly Size DefaultPageSize = new Size(793.7, 1122.5);

        public Report()
        {
            Sections = new Collection<EmbeddedVisualReportSection>();
            ReportSettings = new ReportSettings();
        }

        public Collection<EmbeddedVisualReportSection> Sections { get; private set; }

        public ReportSettings ReportSettings { get; private set; }

        /// <summary>
        /// Content template of the sections that have none; the library sets it to null, so the stand-in does not read it.
        /// </summary>
        public DataTemplate PageContentTemplate { get; set; }

        /// <summary>
        /// Number of the last page made.
        /// </summary>
        public int PhysicalPageNumber { get; private set; }

        /// <summary>
        /// Raised when a print or an export is over.
        /// </summary>
        public event EventHandler<PrintEndedEventArgs> PrintEnded;

        /// <summary>
        /// Prints on the settings' print queue, or on the one the user chooses when showPrintDialog is true;
        /// nothing is printed when the user cancels. The pages are printed at once; no progress is shown.
        /// </summary>
        public void Print(bool showPrintDialog, bool showPrintProgress)
        {
            var dialog = new PrintDialog();
            if (ReportSettings.PrintQueue != null)
                dialog.PrintQueue = ReportSettings.PrintQueue;
            if (!showPrintDialog || dialog.ShowDialog() == true)
                PrintQueue.CreateXpsDocumentWriter(dialog.PrintQueue).Write(CreateDocument(dialog.PrintQueue));
            OnPrintEnded();
        }

        /// <summary>
        /// Writes the report to a file, replacing it.
        /// </summary>
        public void Export(OutputFormat format, string fileName)
        {
            File.Delete(fileName);
            using (var xps = new XpsDocument(fileName, FileAccess.ReadWrite))
            {
                XpsDocument.CreateXpsDocumentWriter(xps).Write(CreateDocument(ReportSettings.PrintQueue));
            }
            OnPrintEnded();
        }

        internal FixedDocument CreateDocument(PrintQueue queue)
        {
            Size pageSize = ReportSettings.PageSize;
            if (pageSize.Width <= 0 || pageSize.Height <= 0)
            {
                var media = queue != null && queue.UserPrintTicket != null ? queue.UserPrintTicket.PageMediaSize : null;
                pageSize = media != null && media.Width.HasValue && media.Height.HasValue
                    ? new Size(media.Width.Value, media.Height.Value) : DefaultPageSize;
            }
            if ((ReportSettings.PageOrientation == PageOrientation.Landscape) != (pageSize.Width > pageSize.Height))
                pageSize = new Size(pageSize.Height, pageSize.Width);

            Thickness margin = ReportSettings.Margin;
            var area = new Size(Math.Max(pageSize.Width - margin.Left - margin.Right, 1), Math.Max(pageSize.Height - margin.Top - margin.Bottom, 1));
            int lastPage = ReportSettings.PageRange.PageTo > 0 ? ReportSettings.PageRange.PageTo : int.MaxValue;

            var document = new FixedDocument();
            document.DocumentPaginator.PageSize = pageSize;
            PhysicalPageNumber = 0;
            foreach (EmbeddedVisualReportSection section in Sections)
            {
                if (PhysicalPageNumber == lastPage)
                    break;
                foreach (ReportPagePresenter presenter in section.CreatePages(area))
                {
                    if (PhysicalPageNumber == lastPage)
                        break;
                    presenter.PageNumber = ++PhysicalPageNumber;
                    var page = new FixedPage { Width = pageSize.Width, Height = pageSize.Height };
                    FixedPage.SetLeft(presenter, margin.Left);
                    FixedPage.SetTop(presenter, margin.Top);
                    page.Children.Add(presenter);
                    var pageContent = new PageContent();
                    ((IAddChild)pageContent).AddChild(page);
                    document.Pages.Add(pageContent);
                }
            }

            // Lets the bindings of the headers and footers (the page number) take their values.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Loaded, new Action(() => { }));
            return document;
        }

        private void OnPrintEnded()
        {
            var handler = PrintEnded;
            if (handler != null)
                handler(this, new PrintEndedEventArgs());
        }
    }

    /// <summary>
    /// Shows the pages of a report, with the viewer's print button.
    /// </summary>
    public class XamReportPreview : ContentControl
    {
        /// <summary>
        /// Makes the pages of the report and shows them. They are made at once, with no progress shown.
        /// </summary>
        public void GeneratePreview(Report report, bool showProgress, bool inBackground)
        {
            Content = new DocumentViewer { Document = report.CreateDocument(report.ReportSettings.PrintQueue) };
        }
    }
}

namespace Infragistics.Windows.Reporting.Events
{
    /// <summary>
    /// The arguments of Report.PrintEnded.
    /// </summary>
    public class PrintEndedEventArgs : EventArgs
    {
    }
}
