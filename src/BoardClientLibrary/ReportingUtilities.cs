using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace BoardClientLibrary
{
    /// <summary>
    /// Static helpers for printing and exporting a screen: header and footer cells, Office version
    /// values, print queue setup, pictures of controls, tables in flow documents, and the screen
    /// filters kept inside Word and PowerPoint files.
    /// </summary>
    public static class ReportingUtilities
    {
        /// <summary>
        /// The name under which a document keeps the filters of the screen it was made from (read by the Board add-ins).
        /// </summary>
        private const string ClientFiltersName = "BoardClientFilters";

        /// <summary>
        /// Keeps in a picture of a Word document the XAML of the control it shows.
        /// </summary>
        public static void SetOfficeImageField(Word.InlineShape shape, string xaml)
        {
            // The XAML lives in the picture's alternative text. Anything that later edits that
            // text in Word replaces what was stored here.
            shape.AlternativeText = xaml;
        }

        /// <summary>
        /// Keeps in a picture of a slide the XAML of the control it shows.
        /// </summary>
        public static void SetOfficeImageField(PowerPoint.Shape shape, string xaml)
        {
            // The slide shape's alternative text holds the XAML in the same way as for Word
            // pictures, and is overwritten by this call.
            shape.AlternativeText = xaml;
        }

        /// <summary>
        /// Places the three cells of a print header; the left one shows the title.
        /// </summary>
        public static void SetHeaderDefaultsValues(TemplateCellContent left, TemplateCellContent center, TemplateCellContent right)
        {
            // Each call also sets the position from the slot the cell is passed in. A cell passed
            // as left always becomes Header_Left, whatever position it had before. "@Title" and
            // "@PageNumber" are stored as plain cell text.
            SetDefaultsValues(left, TemplateCellPositionEnum.Header_Left, "@Title");
            SetDefaultsValues(center, TemplateCellPositionEnum.Header_Center, string.Empty);
            SetDefaultsValues(right, TemplateCellPositionEnum.Header_Right, string.Empty);
        }

        /// <summary>
        /// Places the three cells of a print footer; the right one shows the page number.
        /// </summary>
        public static void SetFooterDefaultsValues(TemplateCellContent left, TemplateCellContent center, TemplateCellContent right)
        {
            // Only the right footer cell gets text. The left and center cells are set to empty, so
            // SetColumnsWidths gives them no width.
            SetDefaultsValues(left, TemplateCellPositionEnum.Footer_Left, string.Empty);
            SetDefaultsValues(center, TemplateCellPositionEnum.Footer_Center, string.Empty);
            SetDefaultsValues(right, TemplateCellPositionEnum.Footer_Right, "@PageNumber");
        }

        /// <summary>
        /// Sizes the three columns of a print header or footer: a cell without text gives its room to the others.
        /// </summary>
        public static void SetColumnsWidths(ColumnDefinition leftCol, TemplateCellContent left, ColumnDefinition centerCol, TemplateCellContent center, ColumnDefinition rightCol, TemplateCellContent right)
        {
            leftCol.Width = CellWidth(left);
            centerCol.Width = CellWidth(center);
            rightCol.Width = CellWidth(right);
        }

        private static GridLength CellWidth(TemplateCellContent cell)
        {
            // Null or empty text gives a column 0 wide; any text gives an equal star share.
            // Example: left "@Title", center "", right "@PageNumber" give 1*, 0 and 1*, so the two
            // texts split the row in halves. With all three empty, every column is 0 wide.
            return string.IsNullOrEmpty(cell.CellTextContent) ? new GridLength(0) : new GridLength(1, GridUnitType.Star);
        }

        private static void SetDefaultsValues(TemplateCellContent cell, TemplateCellPositionEnum position, string text)
        {
            // Both position and text are overwritten, so whatever the cell held before is lost.
            cell.TemplateCellPosition = position;
            cell.CellTextContent = text;
        }

        /// <summary>
        /// The installed version of an Office application, in its own values: Word11/12/14, Excel11/12/14, and
        /// Office2003/2007/2010 for PowerPoint; NotFound or NotSupported as BoardClientUtils.FindOfficeVersion gives them.
        /// </summary>
        public static OfficeVersion FindOfficeVersion(OfficeApplication application)
        {
            // The helper answers in the Office2003/2007/2010 values, which are turned below into
            // per-application values.
            OfficeVersion version = BoardClientUtils.FindOfficeVersion(application);
            // The position in this array is the key into the two arrays below, so the three lists
            // must stay in the same order. Example: Office2007 is index 1, giving Word12 or
            // Excel12.
            int index = Array.IndexOf(new[] { OfficeVersion.Office2003, OfficeVersion.Office2007, OfficeVersion.Office2010 }, version);
            // A value outside the three (NotFound, NotSupported or any other) has index -1 and is
            // returned unchanged. PowerPoint always keeps the Office values.
            if (index < 0 || application == OfficeApplication.Powerpoint)
            {
                return version;
            }
            // Every application other than Word that reaches this line gets the Excel value.
            return application == OfficeApplication.Word
                ? new[] { OfficeVersion.Word11, OfficeVersion.Word12, OfficeVersion.Word14 }[index]
                : new[] { OfficeVersion.Excel11, OfficeVersion.Excel12, OfficeVersion.Excel14 }[index];
        }

        /// <summary>
        /// The file types offered by the dialogs that ask where to export a report.
        /// </summary>
        public static string GetXPSDialogFilter()
        {
            // Only the description is localized. The pattern after the "|" must stay as written,
            // because the file dialog splits the filter at "|" into a description and a pattern.
            return Localize.Me("XPS Document") + " (*.xps)|*.xps";
        }

        public static string GetPDFDialogFilter()
        {
            return Localize.Me("PDF Document") + " (*.pdf)|*.pdf";
        }

        /// <summary>
        /// Completes the settings of a print job (new ones when null) and finds their printer, given to the dialog
        /// with its page settings; false, with no queue, when the printer cannot be found.
        /// </summary>
        public static bool CheckSettings(ref BoardPrintJobSettings settings, ref PrintQueue queue, PrintDialog printingDlg, ref PrintTicket ticket)
        {
            // The caller's settings are replaced through ref. After a call with null, the caller
            // holds the new object even when false is returned.
            if (settings == null)
            {
                settings = new BoardPrintJobSettings();
            }
            try
            {
                // A null or empty printer name selects the default queue. A lookup that throws a
                // PrintSystemException is turned into the false result instead of being passed on.
                queue = string.IsNullOrEmpty(settings.PrinterName) ? LocalPrintServer.GetDefaultPrintQueue() : new LocalPrintServer().GetPrintQueue(settings.PrinterName);
            }
            catch (PrintSystemException)
            {
                queue = null;
            }
            // On false, only queue changes (to null); the dialog and the ticket are left as they
            // were.
            if (queue == null)
            {
                return false;
            }
            printingDlg.PrintQueue = queue;
            // The ticket handed back is the queue's user ticket and may be null. In that case the
            // dialog keeps its current ticket, while the caller's ticket becomes null.
            ticket = queue.UserPrintTicket;
            if (ticket != null)
            {
                printingDlg.PrintTicket = ticket;
            }
            return true;
        }

        /// <summary>
        /// The title of a control as the screen shows it: that of its layout; empty for a control without one.
        /// </summary>
        public static string GetElementTitle(FrameworkElement element)
        {
            // Only controls with a layout have a title. A control whose Layout is null is treated
            // the same as one without a layout.
            var control = element as IBoardToolboxControlWithLayout;
            // The title is resolved against the current screen, so this is meant for controls on
            // the screen being shown.
            return control == null || control.Layout == null ? string.Empty : LayoutUtilities.GetToolboxControlTitle(BoardContext.Current.CurrentScreen, control.Layout);
        }

        /// <summary>
        /// Reads the XAML of an annotation: rich text, as the annotation editor saves it. Only WPF's text elements, table
        /// columns, text decorations and nulls are made, and only WPF's attached properties set; any other object or
        /// attached property, or an object made by a factory method, is refused.
        /// </summary>
        public static object LoadAnnotation(string annotation)
        {
            // Attached properties are accepted only when declared in one of these two assemblies:
            // the one holding TextElement and the one holding TextDecoration.
            System.Reflection.Assembly[] wpf = { typeof(TextElement).Assembly, typeof(TextDecoration).Assembly };
            // First pass: the text is read node by node with the WPF schema and no objects are
            // built. Anything refused throws before XamlReader.Load creates a single object.
            using (System.Xaml.XamlXmlReader reader = new System.Xaml.XamlXmlReader(new StringReader(annotation), XamlReader.GetWpfSchemaContext()))
            {
                while (reader.Read())
                {
                    // The flag is reset for every node, so one refused node is enough to stop the
                    // whole annotation.
                    bool refused = false;
                    // Every object node is checked, nested ones and property values written as
                    // elements included.
                    if (reader.NodeType == System.Xaml.XamlNodeType.StartObject)
                    {
                        Type type = reader.Type.UnderlyingType;
                        // A TextElement is accepted only if its type lives in WPF's own assembly;
                        // a subclass from any other assembly is refused. TableColumn,
                        // TextDecoration, TextDecorationCollection and x:Null are accepted by
                        // type. Any other markup extension, such as a binding or a resource
                        // lookup, is refused.
                        refused = !(typeof(TextElement).IsAssignableFrom(type) && type.Assembly == typeof(TextElement).Assembly)
                            && type != typeof(TableColumn) && type != typeof(TextDecoration) && type != typeof(TextDecorationCollection) && type != typeof(NullExtension);
                    }
                    else if (reader.NodeType == System.Xaml.XamlNodeType.StartMember)
                    {
                        // x:FactoryMethod and x:Arguments are refused outright. An attachable
                        // member whose declaring type has no underlying type gives a null
                        // assembly, which is never found in the array, so it is refused as well.
                        refused = reader.Member == System.Xaml.XamlLanguage.FactoryMethod || reader.Member == System.Xaml.XamlLanguage.Arguments
                            || (reader.Member.IsAttachable && Array.IndexOf(wpf, reader.Member.DeclaringType.UnderlyingType?.Assembly) < 0);
                    }
                    // Other node kinds (values, namespace declarations, ordinary members of
                    // accepted types) pass without a check.
                    if (refused)
                    {
                        throw new XamlParseException(Localize.Me("The annotation holds more than rich text"));
                    }
                }
            }
            // The same string is parsed a second time, now to build it, so the check and the load
            // always see the same text. A document type declaration makes this load fail.
            return XamlReader.Load(new XmlTextReader(new StringReader(annotation)) { DtdProcessing = DtdProcessing.Prohibit });
        }

        /// <summary>
        /// A picture of a control at its size, at the screen's resolution; whiteBackground puts it on white instead of transparent.
        /// </summary>
        public static BitmapSource GetImageSourceFromControl(FrameworkElement control, bool whiteBackground)
        {
            // At 96 dpi one device-independent unit is one pixel. The other overload always
            // returns a RenderTargetBitmap, so the cast holds.
            return (BitmapSource)GetImageSourceFromControl(control, whiteBackground, 96);
        }

        /// <summary>
        /// A picture of a control at its size, at a resolution in dots per inch.
        /// </summary>
        public static ImageSource GetImageSourceFromControl(FrameworkElement control, bool whiteBackground, double dpi)
        {
            // ActualWidth and ActualHeight are 0 until the control has been laid out, so a control
            // never measured gives a 1×1 picture.
            Rect bounds = new Rect(0, 0, control.ActualWidth, control.ActualHeight);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                if (whiteBackground)
                {
                    context.DrawRectangle(Brushes.White, null, bounds);
                }
                // Drawn after the white rectangle so that the white stays behind the control.
                // Without whiteBackground, uncovered areas stay transparent in the Pbgra32 bitmap.
                context.DrawRectangle(new VisualBrush(control), null, bounds);
            }
            // Pixels are size × dpi / 96, rounded up, with at least 1. Example: a control 200 ×
            // 100.4 units gives 300 × 151 pixels at 144 dpi, and 200 × 101 at 96 dpi.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width * dpi / 96)), Math.Max(1, (int)Math.Ceiling(bounds.Height * dpi / 96)), dpi, dpi, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }

        /// <summary>
        /// An Image showing a picture of a control; a dpi of 0 takes the screen's resolution.
        /// </summary>
        public static Image GetImageFromControl(FrameworkElement control, double dpi)
        {
            // Any dpi of 0 or below falls back to 96, not only 0. The background is always
            // transparent here.
            return new Image { Source = GetImageSourceFromControl(control, false, dpi > 0 ? dpi : 96) };
        }

        /// <summary>
        /// Adds a table of the rows of a data view to a document: the column captions first (unless skipHeader),
        /// each row on the background its row formatter gives the member of its entity, then an empty line if asked.
        /// </summary>
        public static void GenerateRTFTable(FlowDocument document, DataTable table, Layout layout, bool skipHeader, RowFormatterSettings rowFormatterSettings, Brush borderBrush, bool addBlankLine)
        {
            // With no cell spacing, the 0.5 borders of neighbouring cells meet.
            Table rtfTable = new Table { CellSpacing = 0 };
            // One column per data column. The header and each data row also add one cell per
            // value, so the counts agree.
            foreach (DataColumn column in table.Columns)
            {
                rtfTable.Columns.Add(new TableColumn());
            }
            TableRowGroup rows = new TableRowGroup();
            rtfTable.RowGroups.Add(rows);
            if (!skipHeader)
            {
                // The header shows each column's Caption, which is the column name unless a
                // caption was set.
                rows.Rows.Add(NewRtfRow(table.Columns.Cast<DataColumn>().Select(c => (object)c.Caption), borderBrush, FontWeights.Bold, null));
            }

            // The entity's position among the layout's row entities is used directly as the table
            // column index, so the table must begin with the row entities in ByRowIdx order.
            // Example: ByRowIdx [4, 7] with EntityIdx 7 gives column 1. The result is -1 (no
            // colouring) with no formatter or layout, or when the entity is not a row entity.
            int formatColumn = rowFormatterSettings == null || rowFormatterSettings.RowFormatter == null || layout == null ? -1 : layout.CoreLayout.ByRowIdx.IndexOf(rowFormatterSettings.EntityIdx);
            foreach (DataRow row in table.Rows)
            {
                string background = null;
                // A position past the last table column also leaves every row uncoloured.
                if (formatColumn >= 0 && formatColumn < table.Columns.Count)
                {
                    // The member value, as text, is the key for the background; DBNull becomes an
                    // empty string. A value with no entry leaves background null, and the row
                    // keeps the table's default.
                    rowFormatterSettings.RowFormatter.Backgrounds.TryGetValue(Convert.ToString(row[formatColumn]), out background);
                }
                rows.Rows.Add(NewRtfRow(row.ItemArray, borderBrush, FontWeights.Normal, background));
            }

            document.Blocks.Add(rtfTable);
            if (addBlankLine)
            {
                // The empty run gives a blank paragraph that separates this table from the next
                // block.
                document.Blocks.Add(new Paragraph(new Run("")));
            }
        }

        private static TableRow NewRtfRow(System.Collections.Generic.IEnumerable<object> values, Brush borderBrush, FontWeight weight, string background)
        {
            // The weight is set on the row, so every cell inherits it: bold for the header, normal
            // for data.
            TableRow row = new TableRow { FontWeight = weight };
            if (background != null)
            {
                // BrushConverter reads colour names and "#" codes. Text it cannot read throws and
                // stops the whole table.
                row.Background = (Brush)new BrushConverter().ConvertFromString(background);
            }
            foreach (object value in values)
            {
                // Null and DBNull values become empty cells.
                row.Cells.Add(new TableCell(new Paragraph(new Run(Convert.ToString(value)))) { BorderBrush = borderBrush, BorderThickness = new Thickness(0.5) });
            }
            return row;
        }

        /// <summary>
        /// Keeps in a Word document the filters of the screen it was made from; keepExisting leaves those it already has.
        /// </summary>
        public static void SetWordClientFilters(Word.Document document, ClientFilters filters, bool keepExisting)
        {
            // The name is compared exactly, with case.
            Word.Variable existing = document.Variables.Cast<Word.Variable>().FirstOrDefault(v => v.Name == ClientFiltersName);
            // With keepExisting, an existing variable is left untouched even when its filters
            // differ from these.
            if (keepExisting && existing != null)
            {
                return;
            }
            // XamlServices.Save returns a string. It is held as object because Variables.Add takes
            // the value by ref.
            object value = System.Xaml.XamlServices.Save(filters);
            if (existing != null)
            {
                // An existing variable is overwritten in place.
                existing.Value = (string)value;
            }
            else
            {
                document.Variables.Add(ClientFiltersName, ref value);
            }
        }

        /// <summary>
        /// Keeps in a presentation the filters of the screen it was made from; keepExisting leaves those it already has.
        /// </summary>
        public static void SetPowerPointClientFilters(PowerPoint.Presentation presentation, ClientFilters filters, bool keepExisting)
        {
            // An empty tag counts as absent, so keepExisting keeps only filters that actually hold
            // text.
            if (keepExisting && !string.IsNullOrEmpty(presentation.Tags[ClientFiltersName]))
            {
                return;
            }
            // Reached without keepExisting, or when the tag is empty; Add is then called whether
            // or not the tag exists.
            presentation.Tags.Add(ClientFiltersName, System.Xaml.XamlServices.Save(filters));
        }
    }
}
