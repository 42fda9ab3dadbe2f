/*
 * Static helpers for the WPF client that rescale a loaded Screen to another resolution, expand @
 * tokens in captions, turn command-line arguments into BoardContext.Current.StartupParameters,
 * fetch BLOB values, move XAML through the clipboard, place images into Word and PowerPoint, and
 * walk WPF element trees. AdjustRatio multiplies each PageDesigner child's size and position,
 * calls AdjustFont and AdjustCornerRadius, then stores the new ScreenResolution. The caption
 * overloads all funnel into the ParseSubtitutionString that takes delegates, which builds
 * selection text through GetPagerText and GetFiltersTextEx. Shared state is the static SHA1
 * instance, the image converter and the DPI value cached on first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using BoardBaseClasses;
using BoardClientLibrary.DataStructures;
using BoardClientLibrary.ToolboxControls.Pager;
using BoardSharedStructures;
using BoardUtilities;
using Infragistics.Windows.DataPresenter;
using Microsoft.Win32;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Procedures;
using BoardUtilities.Globalization;
using Word = Microsoft.Office.Interop.Word;
using HTMLConverter;

namespace BoardClientLibrary
{
    static public class BoardClientUtils
    {
        /// <summary>
        /// Shared hashing instance used by GenerateHash(byte[]) and GenerateHash(string); every
        /// default-hash call in the process goes through this one object, while the overload taking
        /// a SHA1 parameter lets a caller supply its own.
        /// </summary>
        static readonly SHA1 Sha1 = SHA1.Create();
        /// <summary>
        /// Matches every character that is not an ASCII letter, digit or hyphen. Hash uses it to
        /// turn the Base64 characters '+', '/' and '=' into 'a', so a Base64 text such as "ab+/="
        /// becomes "abaaa" and can serve as a file name, as DownloadBLOBIfNeeded does with the
        /// media files it writes.
        /// </summary>
        private static readonly Regex RemoveInvalidChars = new Regex("[^a-z0-9A-Z\\-]",
                                  RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// Attached boolean property, default false, registered with ListView as owner type.
        /// ResizeListViewAutoColumns reads it from each GridViewColumn to decide which columns
        /// share the leftover width; SetAutoSize and GetAutoSize are its accessors.
        /// </summary>
        public static readonly DependencyProperty AutoSizeProperty =
            DependencyProperty.RegisterAttached("AutoSize",
                                                typeof(bool),
                                                typeof(ListView),
                                                new UIPropertyMetadata(false));

        /// <summary>
        /// Alert brushes are parsed once from hex colour strings and reused by every caller, so no
        /// brush is re-created for each alert.
        /// </summary>
        public static readonly Brush RedAlertBrush = (Brush)(new BrushConverter().ConvertFromString("#D53337"));
        public static readonly Brush GreenAlertBrush = (Brush)(new BrushConverter().ConvertFromString("#54b64f"));

        /// <summary>
        /// One converter instance is reused for every picture BLOB; DownloadBLOBIfNeeded passes it
        /// the BLOB and the database name and keeps the UriSource of the BitmapImage it returns.
        /// </summary>
        private static readonly ValueToImageSourceConverter valueToImageSourceConverter = new ValueToImageSourceConverter();

        /// <summary>
        /// Cached result of the DPI property; 0 means not yet read, so the device query runs on
        /// first access and again on any later access while the query keeps returning 0.
        /// </summary>
        private static int _dpi;

        [DllImport("user32.dll")]
        public static extern int MapVirtualKey(uint uCode, uint uMapType);

        /// <summary>
        /// GetDC, ReleaseDC and GetDeviceCaps work as a set for the DPI property: the device
        /// context taken with GetDC is handed back with ReleaseDC on the same window handle after
        /// the single GetDeviceCaps read.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr GetDC(HandleRef hWnd);

        [DllImport("User32.dll")]
        private static extern int ReleaseDC(HandleRef hWnd, HandleRef hDC);

        [DllImport("GDI32.dll")]
        private static extern int GetDeviceCaps(HandleRef hDC, int nIndex);

        /// <summary>
        /// POINT is a class marshalled [In, Out], so the native call writes the converted screen
        /// coordinates back into the same object; TransformToScreen reads the result from the
        /// instance it passed in.
        /// </summary>
        [DllImport("User32", SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern int ClientToScreen(IntPtr hWnd, [In, Out]POINT pt);
        
        #region Public Methods

        /// <summary>
        /// Adjust the corner radius
        /// </summary>
        /// <param name="ratio">The ratio.</param>
        /// <param name="element">The elemento.</param>
        public static void AdjustCornerRadius(double ratio, BoardBaseControl element)
        {
            // The CornerRadius property is looked up by reflection on the runtime type of
            // ConfigurationProperties, so any configuration class that declares one is scaled and
            // classes without it are left untouched.
            PropertyInfo myProperty = element.ConfigurationProperties.GetType().GetProperty("CornerRadius");
            if (myProperty != null)
            {
                try
                {
                    // CornerRadius is a struct, so GetValue hands back a boxed copy; the four
                    // corners are scaled on that copy and only the SetValue call writes them back.
                    // With ratio 1.5 a radius of 4 becomes 6 on every corner. Any exception, such
                    // as a property of another type or a missing setter, is swallowed and the
                    // radius stays as it was.
                    var value = (CornerRadius)myProperty.GetValue(element.ConfigurationProperties, null);

                    value.BottomLeft *= ratio;
                    value.BottomRight *= ratio;
                    value.TopLeft *= ratio;
                    value.TopRight *= ratio;

                    myProperty.SetValue(element.ConfigurationProperties, value, null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Adjust the fonts.
        /// </summary>
        /// <param name="heightRatio">The height ratio.</param>
        /// <param name="element">The element.</param>
        public static void AdjustFont(double heightRatio, BoardBaseControl element)
        {
            // Every public double property whose name ends in "FontSize" is scaled, so a
            // configuration with a 12-point TitleFontSize and heightRatio 1.25 ends at 15. Each
            // property sits in its own try, so one failing getter or setter does not stop the
            // others.
            foreach (PropertyInfo myProperty in element.ConfigurationProperties.GetType().GetProperties().Where(p => p.PropertyType == typeof(double) && p.Name.EndsWith("FontSize")))
            {
                try
                {
                    var value = (double)myProperty.GetValue(element.ConfigurationProperties, null);


                    value *= heightRatio;


                    myProperty.SetValue(element.ConfigurationProperties, value, null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Computes the scale factor the same way as AdjustRatio but touches no control. Returns
        /// (1,1) for DoNotAdjust or identical resolutions; only WiderView and HigherView are
        /// computed, and every other strategy, DoNotConserveRatio included, throws
        /// NotSupportedException with a localized message.
        /// </summary>
        public static Size CalculateRation(Size screenResolution, Size clientResolution, AdjustRatioStrategy strategy,
            IBoardLocalizer localizer)
        {
            const double multiplier = 1d;

            if (strategy == AdjustRatioStrategy.DoNotAdjust || (clientResolution.Width == screenResolution.Width
                && clientResolution.Height == screenResolution.Height))
            {
                return new Size(multiplier, multiplier);
            }

            double _aspectRatioX, _aspectRatioY;
            switch (strategy)
            {
                   
                case AdjustRatioStrategy.WiderView:
                     // WiderView scales by width alone and uses the same factor for height so the
                     // aspect ratio is kept; a 1280-wide design shown on a 1920-wide client yields
                     // 1.5 on both axes.
                     _aspectRatioX = clientResolution.Width / screenResolution.Width;
                     _aspectRatioY = _aspectRatioX;
                    break;
                
                case AdjustRatioStrategy.HigherView:

                    // HigherView picks the smaller of the two axis factors so the whole design
                    // fits. Screen 1280x1024 on client 1920x1080 gives widthRatio 0.667 and
                    // heightRatio 0.948; 1280 / 0.948 = 1350 is not above 1920, so the factor is 1
                    // / 0.948 = 1.055, the height-based one, and the width fits too.
                    double widthRatio = screenResolution.Width / clientResolution.Width;
                    double heightRatio = screenResolution.Height / clientResolution.Height;

                    if (screenResolution.Width / heightRatio > clientResolution.Width)
                    {
                        _aspectRatioX = 1 / widthRatio;
                    }
                    else
                    {
                        _aspectRatioX = 1 / heightRatio;
                    }

                    _aspectRatioY = _aspectRatioX;
                    break;
                default:
                    // Reached for DoNotConserveRatio and any other strategy, which this method
                    // does not compute.
                    throw new NotSupportedException(localizer.BoardLocalize("AdjustRatio strategy not supported."));
            }

            return new Size(_aspectRatioX, _aspectRatioY);
        }

        /// <summary>
        /// Determines whether the specified entity idx is CT.
        /// </summary>
        /// <param name="entityIdx">Index of the entity.</param>
        /// <returns>
        ///   <c>true</c> if the specified entity idx is CT; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCustomTimeEntity(int entityIdx)
        {
            // True only for entity indices 4, 5 and 9; the test compares fixed integers and
            // consults no data dictionary.
            return entityIdx == 4 ||
                   entityIdx == 5 ||
                   entityIdx == 9;
        }

        public static bool IsFiscalYearOrBimonth(int entityIdx)
        {
            // True only for entity indices 10 and 2, again as fixed integers with no dictionary
            // lookup.
            return entityIdx == 10 || entityIdx == 2;
        }

        /// <summary>
        /// Gets the raster background.
        /// </summary>
        /// <returns></returns>
        public static VisualBrush GetRasterBackground()
        {
            // The brush tiles a 10x10 absolute viewport and maps a 12x12 viewbox of the visual
            // into each tile; the 2x2 ellipse sits in the top-left corner of that viewbox, so the
            // result is a grid of small gray dots, one every 10 device-independent units, each
            // drawn at 10/12 of its size.
            var backgr = new VisualBrush
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, 10, 10),
                ViewportUnits = BrushMappingMode.Absolute,
                Viewbox = new Rect(0, 0, 12, 12),
                ViewboxUnits = BrushMappingMode.Absolute
            };
            // the our visual that will server as the background brush
            backgr.Visual = new System.Windows.Shapes.Ellipse
            {
                Fill = Brushes.Gainsboro,
                Width = 2,
                Height = 2
            };

            return backgr;
        }

        /// <summary>
        /// Gets the raster canvas.
        /// </summary>
        /// <returns></returns>
        public static Canvas GetRasterCanvas()
        {
            // The fixed name lets callers find the canvas again by name, for example with
            // FindControl(Panel, string).
            var canvas = new Canvas { Name = "rasterBackground" };
            canvas.Background = GetRasterBackground();

            return canvas;
        }

        public static void RearrangeAllContainers(Screen screen)
        {
            // Each container on the page designer that implements ICoordinateControl is re-laid
            // out first and the outer TrueCanvas last, so the outer canvas arranges after its
            // nested containers have been refreshed.
            foreach (FrameworkElement theContainer in screen.PageDesigner.Children.GetAllContainers().OfType<ICoordinateControl>())
            {
                RearrangeScreenObjects(theContainer);
            }

            RearrangeScreenObjects(screen.PageDesigner.TrueCanvas);
        }

        public static void RearrangeScreenObjects(FrameworkElement container)
        {
            // Actual rendered size is preferred; before the first render ActualWidth and
            // ActualHeight are 0, so the declared Width and Height are used instead. When either
            // dimension is still NaN or 0 the method returns, because WPF's Measure and Arrange
            // reject NaN sizes.
            var actHeight = container.ActualHeight != 0 ? container.ActualHeight : container.Height;
            var actWidth = container.ActualWidth != 0 ? container.ActualWidth : container.Width;

            if (double.IsNaN(actWidth) ||
                double.IsNaN(actHeight) ||
                actWidth == 0 ||
                actHeight == 0)
            {
                return;
            }

            // The layout is forced by arranging at one unit smaller while explicit Width is
            // lowered by 1, then arranging one unit larger and restoring Width. The two different
            // rectangles and the temporary Width change make WPF run arrange again instead of
            // reusing the previous result; Width ends where it started, for example 400 to 399 and
            // back to 400.
            container.InvalidateArrange();
            container.InvalidateMeasure();
            container.Measure(new Size(actWidth, actHeight));
            container.Arrange(new Rect(0, 0, actWidth - 1, actHeight - 1));

            // An auto-sized container keeps Width NaN and is never shifted, since NaN minus 1
            // would still be NaN.
            if (!double.IsNaN(container.Width))
            {
                container.Width -= 1;
            }

            container.Arrange(new Rect(0, 0, actWidth + 1, actHeight + 1));

            if (!double.IsNaN(container.Width))
            {
                container.Width += 1;
            }

            // Exceptions from the final synchronous layout pass are swallowed, so a control that
            // fails during layout does not stop the caller's loop over containers.
            try
            {
                container.UpdateLayout();
                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nothing happens for an unloaded element or inside an Office add-in, or when no hosting
        /// Window is found through logical parents or the window has no width yet.
        /// </summary>
        public static void ResizeContainer(FrameworkElement element, bool isOfficeAddIn)
        {
            if (!element.IsLoaded || isOfficeAddIn)
            {
                return;
            }

            var window = FindParent(element, typeof(Window)) as Window;

            if (window == null || window.ActualWidth == 0.0)
            {
                return;
            }

            var screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            var normalTop = window.Top;

            // Centers the window horizontally on the primary screen and clamps at 0 so it never
            // starts left of the screen; a 1920-wide screen and 1200-wide desired size give Left
            // 360, while a 2000-wide window gives 0. Top is read before and written after so the
            // vertical position is preserved.
            window.Left = Math.Max(0, (screenWidth - window.DesiredSize.Width) / 2);

            window.Top = normalTop;
        }

        /// <summary>
        /// Validates each BoardWindowsConfigurationControl in list order; other
        /// IConfigurationControl kinds are skipped. The first non-empty message is shown, the
        /// routed event is marked handled so it goes no further, and the remaining controls are not
        /// checked. A null list does nothing.
        /// </summary>
        public static void CheckSettings(ref RoutedEventArgs e, List<IConfigurationControl> allTheControls)
        {
            if (allTheControls != null)
            {
                string resultOfCheck;
                foreach (IConfigurationControl item in allTheControls)
                {
                    if (item is BoardWindowsConfigurationControl)
                    {
                        resultOfCheck = ((BoardWindowsConfigurationControl)item).CheckFields();

                        if (!string.IsNullOrEmpty(resultOfCheck))
                        {
                            BoardUtilities.BoardMessageBox.Show(resultOfCheck);
                            e.Handled = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns concrete types of the given assembly that can be assigned to baseType, excluding
        /// baseType itself; when baseType is an interface this means its non-abstract
        /// implementations. The query is lazy, so GetTypes runs when the result is enumerated.
        /// </summary>
        private static IEnumerable<Type> FindDerivedTypes(Assembly assembly, Type baseType)
        {
            return assembly.GetTypes().Where(t => t != baseType && !t.IsAbstract && baseType.IsAssignableFrom(t));
        }

        
        /// <summary>
        /// Only the assembly that declares baseType is searched, so derived types defined in other
        /// assemblies are not returned.
        /// </summary>
        public static IEnumerable<Type> FindDerivedTypes(this Type baseType)
        {
            return FindDerivedTypes(baseType.Assembly, baseType);
        }

        /// <summary>
        /// Manage initial selected element of all pagers
        /// </summary>
        /// <param name="loadedScreen"></param>
        public static void ManagePagerInitialSelectedElement(Screen loadedScreen)
        {
            //Manage initial selection of pager (if selected element is not between page database active elements, than set the first element of page database as selected
            foreach (IPagerControl pc in loadedScreen.PageDesigner.AllChildren.OfType<IPagerControl>())
                PagerUtils.CheckAndInitializeInitialSelectedElement(loadedScreen.Pages, pc.GetDatabase(),
                                                                               pc.GetEntityIdx(), pc.GetInitialSelectedElementIdx());
        }

        /// <summary>
        /// A synchronized screen reports only its DefaultDatabase, or an empty list when that is
        /// null. Otherwise database names are collected in first-seen order, without duplicates,
        /// first from controls that carry a layout with a non-empty database name, then from
        /// selector controls.
        /// </summary>
        public static List<string> GetReferencedDatabases(this Screen screen)
        {
            var result = new List<string>();

            if(screen.IsSynchronized)
            {
                if(screen.DefaultDatabase != null)
                    result.Add(screen.DefaultDatabase);

                return result;
            }
            
            foreach (var board in screen.ScreenObjects.OfType<IBoardToolboxControlWithLayout>())
            {
                if(board.Layout != null &&
                   !string.IsNullOrEmpty(board.Layout.CoreLayout.DatabaseName) &&
                   !result.Contains(board.Layout.CoreLayout.DatabaseName))
                    result.Add(board.Layout.CoreLayout.DatabaseName);
            }

            foreach (var board in screen.ScreenObjects.OfType<ISelectorControl>())
            {
                if (!result.Contains(board.SelectedDatabase))
                    result.Add(board.SelectedDatabase);
            }

            return result;

        }

        /// <summary>
        /// Builds a document reference whose location uses the board scheme, the host name or
        /// "LocalEngine" when Host is null, and the capsule path with backslashes turned into
        /// slashes, so "Sales\Q1" becomes "Sales/Q1". The title goes into Tag. A null host
        /// description yields null and leaves the new reference unused.
        /// </summary>
        public static ActiproSoftware.Windows.DocumentManagement.DocumentReference GetDocumentReferenceFromCapsulePath(
            HostDescription hd, string capsulePath)
        {
            var item = new ActiproSoftware.Windows.DocumentManagement.DocumentReference();
            if (hd != null)
            {
                item.Location = new Uri("board://" + (hd.Host ?? "LocalEngine") + "/" + capsulePath.Replace("\\","/"), UriKind.Absolute);
                item.Tag = hd.Title;
                return item;
            }

            return null;
        }

        /// <summary>
        /// Left, Center and Right map one to one; any other value falls back to Right.
        /// </summary>
        public static TextAlignment ToTextAlignment(this HorizontalAlign horizontalAlign)
        {
            switch (horizontalAlign)
            {
                    case HorizontalAlign.Left:
                        return TextAlignment.Left;
                    case HorizontalAlign.Center:
                    return TextAlignment.Center;
                    case HorizontalAlign.Right:
                        return TextAlignment.Right;
                default:
                    return TextAlignment.Right;
            }
        }

        /// <summary>
        /// Left, Right and Center map one to one; Justify and any other value map to Right, so a
        /// Justify round trip through ToTextAlignment comes back as Right.
        /// </summary>
        public static HorizontalAlign ToHorizontalAlign(this TextAlignment textAlignment)
        {
            switch (textAlignment)
            {
                case TextAlignment.Left:
                    return HorizontalAlign.Left;
                case TextAlignment.Right:
                    return HorizontalAlign.Right;
                case TextAlignment.Center:
                    return HorizontalAlign.Center;
                case TextAlignment.Justify:
                    return HorizontalAlign.Right;
                default:
                    return HorizontalAlign.Right;
            }
        }

        /// <summary>
        /// In the Save procedure file name we write the description and the index after Name (name)#!!#(description)...
        /// </summary>
        public static string GetProcedureFileNameLight(CoreProcedure cp)
        {
            // Returns the bare name when the description equals it; otherwise name, the "#!!#"
            // separator and description, so Name "Load" with Description "Load sales" gives
            // "Load#!!#Load sales". No index is written.
            if (cp.Description == cp.Name)
                return cp.Name;
            else
                return cp.Name + "#!!#" + cp.Description;
        }

        public static bool GetAutoSize(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSizeProperty);
        }

        public static void SetAutoSize(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSizeProperty, value);
        }

        /// <summary>
        /// SizeChanged handler that only acts for GridView views and width changes. Fixed columns'
        /// actual widths plus a 30-unit reserve are subtracted from the ListView width and the rest
        /// is split equally among AutoSize columns; a 630-wide list with fixed columns of 100 and
        /// 200 leaves 300, so two auto columns get 150 each.
        /// </summary>
        public static void ResizeListViewAutoColumns(object sender, SizeChangedEventArgs e)
        {
            var listView = (ListView)sender;

            if (!(listView.View is GridView))
            {
                return;
            }

            var gridView = listView.View as GridView;

            if (!e.WidthChanged)
            {
                return;
            }

            var autoWidthColumns = new List<GridViewColumn>();

            double ovf = 30; // Width in of empty space, image and border

            foreach (var c in gridView.Columns)
            {
                if ((bool)c.GetValue(AutoSizeProperty))
                {
                    autoWidthColumns.Add(c);
                }
                else
                {
                    ovf += c.ActualWidth;
                }
            }

            foreach (var c in autoWidthColumns)
            {
                // The share is the same for every auto column; when it is negative, as when fixed
                // columns already exceed the width, the auto columns keep their current widths.
                double w = (listView.ActualWidth - ovf) / autoWidthColumns.Count;

                if (w >= 0)
                {
                    c.Width = w;
                }
            }
        }

        /// <summary>
        /// The source is drawn stretched into a width x height rectangle and rendered at 96 DPI, so
        /// the bitmap's pixel size equals the requested size; fractional sizes are truncated, for
        /// example 99.7 becomes 99 pixels.
        /// </summary>
        public static ImageSource CreateResizedImage(ImageSource source, double width, double height)
        {
            var rect = new Rect(0, 0, width, height);

            var group = new DrawingVisual();
            using (DrawingContext context = group.RenderOpen())
            {
                context.DrawImage(source, rect);
            }

            var resizedImage = new RenderTargetBitmap((int)rect.Width, (int)rect.Height, 96, 96, PixelFormats.Default);
            resizedImage.Render(group);

            return resizedImage;
        }

        #endregion

        /// <summary>
        /// Maps each delimiter member to its character; any unlisted value falls back to ';'.
        /// </summary>
        public static char ToChar(this CSVDelimiter delimiter)
        {
            switch (delimiter)
            {
                case CSVDelimiter.Tab:
                    return '\t';
                case CSVDelimiter.Coma:
                    return ',';
                case CSVDelimiter.Semicolon:
                    return ';';
                case CSVDelimiter.Vertical:
                    return '|';
                case CSVDelimiter.Cautious:
                    return '^';
                case CSVDelimiter.Curled:
                    return '~';
                default:
                    return ';';
            }
        }

        /// <summary>
        /// Only the exact one-character strings listed are recognized; anything else, including
        /// null, longer strings or different whitespace, yields Semicolon.
        /// </summary>
        public static CSVDelimiter ToCSVDelimiter(this string delimiter)
        {
            switch (delimiter)
            {
                case "\t":
                    return CSVDelimiter.Tab;
                case ",":
                    return CSVDelimiter.Coma;
                case "|":
                    return CSVDelimiter.Vertical;
                case "^":
                    return CSVDelimiter.Cautious;
                case "~":
                    return CSVDelimiter.Curled;
                case ";":
                    return CSVDelimiter.Semicolon;
                default:
                    return CSVDelimiter.Semicolon;
            }
        }

        /// <summary>
        /// Items already in the set are ignored by HashSet.Add, so duplicates in the input leave
        /// the set unchanged; a null sequence throws when enumerated.
        /// </summary>
        public static void AddRange<T>(this HashSet<T> collection, IEnumerable<T> list)
        {
            foreach (var item in list)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Returns the entity indices keyed in the user's selections for the database, which come
        /// out in ascending order because the inner map is a SortedDictionary. Returns null when
        /// the hashtable is null or the entry for dbName is null or empty.
        /// </summary>
        public static IEnumerable<int> GetEntitiesList(string dbName,
                              GenericSerializableHashtable<string, SortedDictionary<int, List<int>>> currentUserSelections)
        {
            if (currentUserSelections != null && currentUserSelections[dbName] != null && currentUserSelections[dbName].Count > 0)
            {
                return currentUserSelections[dbName].Keys;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// If Args contains an hostname and a capsule the current capsule will be open
        /// </summary>
        /// <param name="Args"></param>
        public static void ManageCommandLineArgs(string[] Args)
        {
            // The raw arguments are stored before any parsing, so they are available even when
            // later steps fail or show warnings.
            BoardContext.Current.StartupParameters.OriginalArgs = Args;

            // The first argument is treated as a file only when it names an existing file; an
            // extension of exactly ".cpsx", compared case-sensitively, opens a local capsule, and
            // any other extension is read as an XML activation file.
            if (Args != null && Args.Length > 0 && !string.IsNullOrEmpty(Args[0]) && File.Exists(Args[0]))
            {
                // open the file passed as argument
                string ext = Path.GetExtension(Args[0]);

                if (ext.Equals(".cpsx"))
                {
                    BoardContext.Current.StartupParameters.OpenLocalCapsule = Args[0];
                    BoardContext.Current.StartupParameters.IsOpenFromCapsule = true;
                }
                else
                {
                    try
                    {
                        var activationParams = SerializationHelper.DeserializeFromXmlFile<BoardSharedStructures.BoardActivationParams>(Args[0]);

                        var hostAndPort = activationParams.Host.Split(':');

                        BoardContext.Current.StartupParameters.Host = ext.Equals(".board") ? activationParams.Host : hostAndPort[1].Replace("//", string.Empty) + ":" + hostAndPort[2];
                        BoardContext.Current.StartupParameters.Capsule = activationParams.Capsule;
                        BoardContext.Current.StartupParameters.Screen = activationParams.Screen;
                        BoardContext.Current.StartupParameters.ActivationParams = activationParams;
                        BoardContext.Current.StartupParameters.ExternalScreenFile = true;
                    }
                    catch (Exception)
                    {

                        // Deserialization or host-splitting failures occur before any startup
                        // parameter is assigned, so after this warning the parameters from the
                        // file are all left unset.
                        BoardMessageBox.Show("Unable to load external .board file.", "Cannot open external file",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }

            // Named arguments are parsed whether or not a file was given, so a "host" argument
            // overwrites a Host read from an activation file. "hostname" takes precedence over
            // "host", and either one sets handled, which gates the credential and capsule options
            // below.
            CommandLineArguments commandLineArgs = new CommandLineArguments(Args);
            bool handled = false;

            if (commandLineArgs["hostname"] != null)
            {
                BoardContext.Current.StartupParameters.Hostname = commandLineArgs["hostname"];
                Print("hostname", commandLineArgs);
                handled = true;
            }
            else if (commandLineArgs["host"] != null)
            {
                BoardContext.Current.StartupParameters.Host = commandLineArgs["host"];
                Print("host", commandLineArgs);
                handled = true;
            }

            // The updater path is read independently of whether a host was supplied.
            if (commandLineArgs["updaterpath"] != null)
            {
                Print("updaterpath", commandLineArgs);
                BoardContext.Current.StartupParameters.UpdaterPath = commandLineArgs["updaterpath"];
            }

            // se abbiamo trovato un host, allora in automatico vi verifichiamo delle credenziali
            // altrimenti avremmo il comportamento della PW
            if (handled)
            {
                // "sso" set to "true", in any case, wins over username and password; the password
                // is read only together with a username and may be null if absent.
                if (commandLineArgs["sso"] != null && commandLineArgs["sso"].ToLower() == "true")
                {
                    BoardContext.Current.StartupParameters.CredentialsSSO = true;
                    Print("sso", commandLineArgs);
                }
                else if (commandLineArgs["username"] != null)
                {
                    BoardContext.Current.StartupParameters.CredentialsUsername = commandLineArgs["username"];
                    BoardContext.Current.StartupParameters.CredentialsPassword = commandLineArgs["password"];
                    Print("username", commandLineArgs);
                    Print("password", commandLineArgs);
                }

                // SSL is reset to false on every call and enabled only by "on" in any case;
                // "lastdnsname" is read only when SSL is on.
                BoardContext.Current.StartupParameters.CredentialsSSL = false;
                if (commandLineArgs["ssl"] != null && commandLineArgs["ssl"].ToLower() == "on")
                {
                    BoardContext.Current.StartupParameters.CredentialsSSL = true;
                    Print("ssl", commandLineArgs);

                    if (commandLineArgs["lastdnsname"] != null)
                    {
                        BoardContext.Current.StartupParameters.CredentialLastDnsName = commandLineArgs["lastdnsname"];
                        Print("lastdnsname", commandLineArgs);
                    }
                }

                // Windows encryption defaults to true whenever a host was given and is turned off
                // only by the value "off" in any case.
                BoardContext.Current.StartupParameters.CredentialsWinEncryption = true;
                if (commandLineArgs["winEncryption"] != null && commandLineArgs["winEncryption"].ToLower() == "off")
                {
                    BoardContext.Current.StartupParameters.CredentialsWinEncryption = false;
                    Print("winEncryption", commandLineArgs);
                }
            }

            // A capsule from the command line is used only when none came from an activation file.
            // It requires a host; "screen" and "unattended" are read only together with that
            // capsule, and a capsule without a host produces a warning instead.
            if (string.IsNullOrEmpty(BoardContext.Current.StartupParameters.Capsule))
            {
                // Se il parametro del capsule è specificato
                if (handled != false && commandLineArgs["capsule"] != null)
                {
                    BoardContext.Current.StartupParameters.Capsule = commandLineArgs["capsule"];
                    Print("capsule", commandLineArgs);
                    if (commandLineArgs["screen"] != null)
                    {
                        BoardContext.Current.StartupParameters.Screen = commandLineArgs["screen"];
                        Print("screen", commandLineArgs);
                    }

                    if (commandLineArgs["unattended"] != null && commandLineArgs["unattended"].ToLower() == "true")
                    {
                        BoardContext.Current.StartupParameters.Unattended = true;
                        Print("unattended", commandLineArgs);
                    }
                }
                else if (handled == false && commandLineArgs["capsule"] != null)
                {
                    // Se però capsule era specificato ma non l'host, voliamo un messaggio d'errore
                    BoardMessageBox.Show("Please specify an host.", "Cannot open capsule",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
                

            // Like the flags below, navigation is switched on only by "true" in any case and is
            // never reset to false here, so an earlier value remains when the argument is absent.
            if (commandLineArgs["disablenavigation"] != null && commandLineArgs["disablenavigation"].ToLower() == "true")
            {
                BoardContext.Current.StartupParameters.DisableNavigation = true;
                Print("disablenavigation", commandLineArgs);
            }

            // Width and height are accepted only when they parse in the current culture and are
            // above 0; "1280" is taken, while "-5" or "abc" leave the previous value in place.
            double _width;
            if (commandLineArgs["width"] != null)
            {
                _width = 0;
                if (double.TryParse(commandLineArgs["width"], out _width) && _width > 0)
                {
                    BoardContext.Current.StartupParameters.Width = _width;
                    Print("width", commandLineArgs);
                }
                    
            }

            double _height;
            if (commandLineArgs["height"] != null)
            {
                _height = 0;
                if (double.TryParse(commandLineArgs["height"], out _height) && _height > 0)
                {
                    BoardContext.Current.StartupParameters.Height = _height;
                    Print("height", commandLineArgs);
                }
            }

            // The MDX and TM1 options follow the same rule as the other flags: set to true on
            // "true" in any case, otherwise untouched.
            string mdxString = "MDX";
            if (commandLineArgs[mdxString] != null && commandLineArgs[mdxString].ToLower() == "true")
            {
                Print(mdxString, commandLineArgs);
                BoardContext.Current.StartupParameters.MDX = true;
            }

            string tm1String = "TM1";
            if (commandLineArgs[tm1String] != null && commandLineArgs[tm1String].ToLower() == "true")
            {
                Print(tm1String, commandLineArgs);
                BoardContext.Current.StartupParameters.TM1 = true;
            }

            if (commandLineArgs["noalphascreen"] != null && commandLineArgs["noalphascreen"].ToLower() == "true")
            {
                Print("noalphascreen", commandLineArgs);
                BoardContext.Current.StartupParameters.NoAlphaScreen = true;
            }

            // This key is matched literally as written and, when "true", sets DoStabilize.
            if (commandLineArgs["6NU533X"] != null && commandLineArgs["6NU533X"].ToLower() == "true")
            {
                Print("6NU533X", commandLineArgs);
                BoardContext.Current.StartupParameters.DoStabilize = true;
            }

            if (commandLineArgs["hideribbon"] != null && commandLineArgs["hideribbon"].ToLower() == "true")
            {
                Print("hideribbon", commandLineArgs);
                BoardContext.Current.StartupParameters.HideRibbon = true;
            }

            if (commandLineArgs["multiinstance"] != null && commandLineArgs["multiinstance"].ToLower() == "true")
            {
                Print("multiinstance", commandLineArgs);
                BoardContext.Current.StartupParameters.MultiInstance = true;
            }
        }

        /// <summary>
        /// Beginning maps to OnTop, End to OnBottomFixed and NearInsertedRow to OnBottom; any other
        /// value falls back to OnTopFixed.
        /// </summary>
        public static AddNewRecordLocation TranslateToInfragisticsValue(this InsertRowPosition position)
        {
            switch (position)
            {
                    case InsertRowPosition.Beginning:
                        return AddNewRecordLocation.OnTop;
                    case InsertRowPosition.End:
                    return AddNewRecordLocation.OnBottomFixed;
                    case InsertRowPosition.NearInsertedRow:
                    return AddNewRecordLocation.OnBottom;
                default:
                        return AddNewRecordLocation.OnTopFixed;
            }
        }


        /// <param name="argName"></param>
        /// <param name="args"></param>
        internal static void Print(string argName, CommandLineArguments args)
        {
        }

        #region ParseSubtitutionString methods

        /// <summary>
        /// Reads the client and server filters from the screen with null-conditional access, so a
        /// null screen passes nulls for them as well.
        /// </summary>
        public static string ParseSubtitutionString(this string originalCaption, Screen screen)
        {
            return ParseSubtitutionString(originalCaption, screen, screen?.Filters, screen?.ServerFilters);
        }

        /// <summary>
        /// Supplies the screen's name and default database; with a null screen both are null.
        /// </summary>
        public static string ParseSubtitutionString(this string originalCaption, Screen screen,
            ClientFilters screenSelects, ServerFilters serverFilters)
        {
            return ParseSubtitutionString(originalCaption,
                screen?.ScreenName,
                screen,
                screen?.DefaultDatabase,
                screenSelects,
                serverFilters);
        }

        /// <summary>
        /// No Screen is available here, so no layout titles can be collected for layout selections.
        /// </summary>
        public static string ParseSubtitutionString(this string originalCaption, string screenName, string database, ClientFilters screenSelects, ServerFilters serverFilters)
        {
            return ParseSubtitutionString(originalCaption, screenName, null, database, screenSelects, serverFilters);
        }

        /// <summary>
        /// Returns the caption untouched when there is no current context. Otherwise it gathers the
        /// capsule name or empty, whether the database is among AvailableDatabases, the database's
        /// data dictionary and the core layouts with non-blank titles, then hands them to the core
        /// overload with a server selection delegate and the design-mode capsule translator.
        /// </summary>
        public static string ParseSubtitutionString(this string originalCaption, string screenName, Screen screen, string database, ClientFilters screenSelects, ServerFilters serverFilters)
        {
            if (BoardContext.Current == null)
                return originalCaption;

            string capsuleName = BoardContext.Current.CurrentCapsule != null ? BoardContext.Current.CurrentCapsule.Name : string.Empty;
            bool isDatabaseAvailable = false;
            if(BoardContext.Current.AvailableDatabases != null)
                isDatabaseAvailable = BoardContext.Current.AvailableDatabases.Contains(database);
            var dataDictionary = BoardContext.Current.GetDataDictionary(database);
            var coreLayouts = new List<CoreLayout>();
            // Only layouts whose CoreLayout has a non-blank title are kept, because layout
            // selections are later looked up by title.
            if (screen != null)
            {
                coreLayouts = screen.PageDesigner.AllChildren.OfType<IBoardToolboxControlWithLayout>()
                    .Where(x => x.Layout != null && x.Layout.CoreLayout != null && !string.IsNullOrWhiteSpace(x.Layout.CoreLayout.Title))
                    .Select(x => x.Layout.CoreLayout).ToList();
            }

            return ParseSubtitutionString(originalCaption,
                                          screenName,
                                          coreLayouts,
                                          database,
                                          screenSelects,
                                          serverFilters,
                                          capsuleName,
                                          BoardContext.Current.GetCurrentUsername(),
                                          isDatabaseAvailable,
                                          dataDictionary,
                                          (filters, db) => BoardServerInterface.BoardServerInterface.ExecuteSelection(filters, db, null),
                                          new EntityElementsListFactory(),
                                          Localize.Localizer,
                                          Localize.CapsuleWithCheckDesignMode);
        }

        /// <summary>
        /// Same as the core overload, but the capsule translator is the localizer's own
        /// LocalizeCapsule.
        /// </summary>
        public static string ParseSubtitutionStringWrapper(this string originalCaption,
            string screenName,
            IList<CoreLayout> coreLayouts,
            string database,
            ClientFilters screenSelects,
            ServerFilters serverFilters,
            string capsuleName,
            string username,
            bool isDatabaseAvailable,
            DataDictionary dataDictionary,
            Func<ClientFilters, string, SelectResponse> invokeServerExecuteSelection,
            IEntityElementsListFactory entityElementsListFactory,
            IBoardLocalizer localizer)
        {
            return ParseSubtitutionString(originalCaption, screenName, coreLayouts, database, screenSelects, serverFilters, capsuleName, username, isDatabaseAvailable, 
                dataDictionary, invokeServerExecuteSelection, entityElementsListFactory, localizer, localizer.LocalizeCapsule);
        }

        /// <summary>
        /// Runs the normal substitution, then builds HTML: each '\n'-separated line is HTML-encoded
        /// and its leading and trailing spaces become &amp;nbsp; so browsers do not collapse them,
        /// and lines are joined with &lt;br/&gt;. "  a b \nc" becomes "&amp;nbsp;&amp;nbsp;a
        /// b&amp;nbsp;&lt;br/&gt;c".
        /// </summary>
        public static string ParseSubtitutionStringForWeb(this string originalCaption,
            string screenName,
            IList<CoreLayout> coreLayouts,
            string database,
            ClientFilters screenSelects,
            ServerFilters serverFilters,
            string capsuleName,
            string username,
            bool isDatabaseAvailable,
            DataDictionary dataDictionary,
            Func<ClientFilters, string, SelectResponse> invokeServerExecuteSelection,
            IEntityElementsListFactory entityElementsListFactory,
            IBoardLocalizer localizer)
        {
            var caption = ParseSubtitutionString(originalCaption, screenName, coreLayouts, database, screenSelects, serverFilters, capsuleName, username, isDatabaseAvailable,
                                                 dataDictionary, invokeServerExecuteSelection, entityElementsListFactory, localizer, localizer.LocalizeCapsule);

            var lines = caption.Split('\n');
            string result = string.Empty;

            for(int i = 0; i < lines.Length; i++)
            {
                // Encoding comes before the &nbsp; insertion so the entities added afterwards are
                // not themselves encoded.
                string line = System.Net.WebUtility.HtmlEncode(lines[i]);
                if (line.StartsWith(" ") || line.EndsWith(" "))
                {
                    if (line.StartsWith(" "))
                    {
                        int startSpaces = 0;
                        // Counts leading spaces up to but not including the last character, then
                        // trims and prepends one &nbsp; per counted space.
                        for (int j = 0, endJ = line.Length - 1; j < endJ; j++)
                        {
                            if (line[j] == ' ')
                                startSpaces++;
                            else
                                break;
                        }
                        line = line.TrimStart();

                        for (int k = 0; k < startSpaces; k++)
                        {
                            line = "&nbsp;" + line;
                        }
                    }
                    if (line.EndsWith(" "))
                    {
                        // Counts trailing spaces from the end down to, but not including, index 0,
                        // then trims and appends one &nbsp; each.
                        int j = line.Length - 1;
                        int start = 0;
                        int endSpaces = 0;
                        while (j > start)
                        {
                            if (line[j] == ' ')
                            {
                                endSpaces++;
                                j--;
                            }
                            else
                                break;
                        }
                        line = line.TrimEnd();

                        for (int k = 0; k < endSpaces; k++)
                        {
                            line = line + "&nbsp;"; 
                        }
                    }
                }
                // <br/> goes between lines only, so no break follows the last line.
                if (i < lines.Length - 1)
                {
                    result += line + "<br/>";
                }
                else
                {
                    result += line;
                }
            }

            return result;
        }

        public static string ParseSubtitutionString(this string originalCaption, 
            string screenName,
            IList<CoreLayout> coreLayouts,
            string database,
            ClientFilters screenSelects, 
            ServerFilters serverFilters,
            string capsuleName,
            string username,
            bool isDatabaseAvailable,
            DataDictionary dataDictionary,
            Func<ClientFilters, string, SelectResponse> invokeServerExecuteSelection,
            IEntityElementsListFactory entityElementsListFactory,
            IBoardLocalizer localizer,
            Func<string, string> conditionalCapsuleTranslator)
        {
            // Null or empty captions give an empty string, never null.
            if (string.IsNullOrEmpty(originalCaption))
                return string.Empty;

            // translate the capsule name, or layout name, or any other thing
            originalCaption = conditionalCapsuleTranslator(originalCaption);

            // Token work is skipped entirely unless an '@' survives the capsule translation.
            if (originalCaption.IndexOf('@') >= 0)
            {
                string parsedString = originalCaption;

                // Replacements run case-insensitively and in this order so longer tokens go before
                // their prefixes: @DateLong, @DateExtendend, @DateMonth, @DateYear, @DateDay and
                // @DateTime before @Date, and @TimeLong, @Time12 and @Time24 before @Time.
                // Otherwise "@DateLong" would become the short date followed by "Long". At 14:05,
                // @Time24 becomes "14:05".
                parsedString = Regex.Replace(parsedString, "@DateLong", DateTime.Now.ToString("D"), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@DateExtendend", DateTime.Now.ToString("ddd, MMMM dd, yyyy"), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@DateMonth", DateTime.Now.ToString("m"), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@DateYear", DateTime.Now.ToString("y"), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@DateDay", DateTime.Now.ToString("d"), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@TimeLong", DateTime.Now.ToString("T"), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@Time12", DateTime.Now.ToString("hh:mm tt"), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@Time24", DateTime.Now.ToString("HH:mm"), RegexOptions.IgnoreCase);
                // @DateTime is the only date token formatted with the invariant culture; the
                // others use the current culture.
                parsedString = Regex.Replace(parsedString, "@DateTime", DateTime.Now.ToString(CultureInfo.InvariantCulture), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@Date", DateTime.Now.ToShortDateString(), RegexOptions.IgnoreCase);
                parsedString = Regex.Replace(parsedString, "@Time", DateTime.Now.ToLongTimeString(), RegexOptions.IgnoreCase);

                // @Screen and @Capsule are replaced only when a value exists; otherwise the tokens
                // stay in the text literally.
                if (screenName != null)
                    parsedString = Regex.Replace(parsedString, "@Screen", screenName, RegexOptions.IgnoreCase);

                if(!string.IsNullOrWhiteSpace(capsuleName))
                    parsedString = Regex.Replace(parsedString, "@Capsule", capsuleName, RegexOptions.IgnoreCase);

                if (!string.IsNullOrEmpty(username))
                {
                    string appoggioUsername;
                    // A domain-qualified name keeps only its second backslash-separated part, so
                    // "DOMAIN\name" becomes "name". @UserName is replaced before @User for the
                    // same prefix reason as the date tokens.
                    appoggioUsername = username.IndexOf('\\') >= 0 ? username.Split('\\')[1] : username;

                    parsedString = Regex.Replace(parsedString, "@UserName", appoggioUsername, RegexOptions.IgnoreCase);
                    parsedString = Regex.Replace(parsedString, "@User", appoggioUsername, RegexOptions.IgnoreCase);

                }

                // All database-dependent tokens need a non-blank database that is also available;
                // otherwise @DataBase, @DTB, selection and entity tokens stay in the text.
                if (!string.IsNullOrWhiteSpace(database))
                {
                    if(isDatabaseAvailable)
                    {
                        parsedString = Regex.Replace(parsedString, "@DataBase", database, RegexOptions.IgnoreCase);
                        parsedString = Regex.Replace(parsedString, "@DTB", database, RegexOptions.IgnoreCase);

                        SelectionExParser parser;
                        // A non-null parser means the text carries a token the parser recognizes;
                        // the text built below replaces exactly that token through
                        // GetReplaceString. A data dictionary is required because entity
                        // descriptions come from it.
                        if ((parser = SelectionExParser.TryParseString(parsedString)) != null && dataDictionary != null)
                        {
                            StringBuilder selectionText = new StringBuilder();
                            var processedEntities = new List<int>();

                            // For a plain entity selection, pagers on the database whose entity
                            // description matches parser.EntityName, ignoring case, contribute
                            // "Entity: element" lines. Their indices go into processedEntities so
                            // the selection loop below does not list them twice.
                            if (screenSelects.Pages.ContainsKey(database))
                            {
                                var pages = screenSelects.Pages[database];
                                if (!parser.IsLayoutOrBlockSelection)
                                {
                                    if (pages != null)
                                        foreach (var page in pages)
                                            if (dataDictionary.Entities.ContainsKey(page.EntityIdx) &&
                                                dataDictionary.GetEntityFromIdx(page.EntityIdx).Description.ToUpper() ==
                                                parser.EntityName.ToUpper())
                                            {
                                                var pageSelection = GetPagerText(database, screenSelects, serverFilters,
                                                                             dataDictionary,
                                                                             page.EntityIdx, entityElementsListFactory);
                                                if (pageSelection != null)
                                                {
                                                    processedEntities.Add(page.EntityIdx);
                                                    selectionText.Append(
                                                                    localizer.LocalizeCapsule(dataDictionary.Entities[page.EntityIdx].Description));
                                                    selectionText.Append(": ");
                                                    selectionText.Append(pageSelection);
                                                    selectionText.AppendLine();
                                                }
                                            }
                                }
                            }

                            // By default the screen's own selection and server filters are used.
                            var selection = screenSelects.GetSelection(database);
                            ServerFilters resultFilters = serverFilters;
                            ClientFilters filters = screenSelects;

                            // With a layout name, the first layout whose title equals it exactly
                            // is used. A fresh ClientFilters gets either the named block's
                            // references, skipping EntityIdx -1, or the whole layout's references;
                            // the server selection is run and its ServerFilters replace the
                            // screen's for the filter text.
                            if (parser.HasLayoutName)
                            {
                                CoreLayout layout = coreLayouts.FirstOrDefault(c => c.Title.Equals(parser.LayoutName));
                                if (layout != null)
                                {
                                    filters = new ClientFilters();
                                    if (parser.IsAValidBlockSelection)
                                    {
                                        var block = layout.Blocks.Values.FirstOrDefault(b => b.Label.Equals(parser.BlockName));
                                        if (block != null)
                                            filters.Selections[database] =
                                                block.ReferTo.Where(s => s.EntityIdx != -1).ToList();
                                    }
                                    else
                                        filters.Selections[database] = layout.References;

                                    var result = invokeServerExecuteSelection(filters, database);
                                    selection = filters.GetSelection(database);
                                    resultFilters = result.ServerFilters;
                                    
                                }
                            }

                            // With an entity name, only selections of the first entity whose
                            // description equals the name exactly, case included, are kept; First
                            // throws InvalidOperationException when no entity matches.
                            if (parser.HasEntityName)
                                selection =
                                    selection.Where(s =>
                                    {
                                        var selectionEntityIdx = s.EntityIdx;
                                        return
                                            selectionEntityIdx.Equals(
                                                dataDictionary.GetEntities()
                                                    .First(e => e.Value.Description.Equals(parser.EntityName))
                                                    .Key);
                                    }).ToList();

                            // Each remaining selection not already shown by a pager and known to
                            // the dictionary produces one line.
                            foreach (UserSelection u in selection)
                            {
                                if (!processedEntities.Contains(u.EntityIdx) &&
                                    dataDictionary.Entities.ContainsKey(u.EntityIdx))
                                {
                                    // entityCap is the named entity when a name was given,
                                    // otherwise the selection's own entity. The "Description: "
                                    // prefix is written only when no entity name was given.
                                    int entityCap;
                                    if(!parser.EntityName.Equals(string.Empty))
                                    {
                                        entityCap = dataDictionary.GetEntities().
                                            First(e => e.Value.Description.Equals(parser.EntityName)).Key;
                                    }
                                    else
                                    {
                                        entityCap = u.EntityIdx;
                                    }

                                    if (!parser.HasEntityName)
                                        selectionText.Append(localizer.LocalizeCapsule(
                                            dataDictionary.Entities[entityCap].Description) + ": ");



                                    // The filter comes from resultFilters, which holds the
                                    // server's answer when a layout was resolved above.
                                    FilterParams fp = resultFilters.GetSelectionFilter(database, entityCap);

                                    selectionText.Append(GetFiltersTextEx(database, filters, fp,
                                                                          dataDictionary,
                                                                          entityCap, parser, entityElementsListFactory, localizer));

                                    selectionText.AppendLine();
                                }
                            }

                            // The parser replaces its own token with the accumulated lines, which
                            // end with a line break each.
                            parsedString = parser.GetReplaceString(parsedString, selectionText.ToString());
                        }


                        // Handles @Selection and, through the same pattern, any @Selection_Ex left
                        // over: pager entities are listed first, then every other selected entity,
                        // each as "Description: text" on its own line.
                        if (Regex.IsMatch(parsedString, "@Selection", RegexOptions.IgnoreCase)
                            && dataDictionary != null
                            )
                        {
                            // check if pager selection has been loaded
                            StringBuilder selectionText = new StringBuilder();
                            var processedEntities = new List<int>();

                            if (screenSelects.Pages.ContainsKey(database))
                            {
                                var pages = screenSelects.Pages[database];
                                if (pages != null)
                                    foreach (var page in pages)
                                        if (dataDictionary.Entities.ContainsKey(page.EntityIdx))
                                        {
                                            var pageSelection = GetPagerText(database, screenSelects, serverFilters, dataDictionary,
                                                                              page.EntityIdx, entityElementsListFactory);
                                            if (pageSelection != null)
                                            {
                                                processedEntities.Add(page.EntityIdx);
                                                selectionText.Append(localizer.LocalizeCapsule(dataDictionary.Entities[page.EntityIdx].Description) + ": " + pageSelection);
                                                selectionText.AppendLine();
                                            }
                                        }
                            }
                            if(screenSelects.Selections.ContainsKey(database))
                            {
                                var selections = screenSelects.Selections[database];
                                if (selections != null)
                                    foreach (var selection in selections)
                                        if (!processedEntities.Contains(selection.EntityIdx) &&
                                            dataDictionary.Entities.ContainsKey(selection.EntityIdx))
                                        {
                                            selectionText.Append(
                                                localizer.LocalizeCapsule(dataDictionary.Entities[selection.EntityIdx].Description) +
                                                ": " +
                                                GetFiltersTextEx(database, screenSelects, serverFilters.GetSelectionFilter(database, selection.EntityIdx), dataDictionary,
                                                                              selection.EntityIdx, SelectionExParser.LimitedDefaultConfigurations, entityElementsListFactory, localizer));

                                            selectionText.AppendLine();
                                        }
                            }

                            // @Selection_Ex comes first in the alternation so the whole token is
                            // replaced rather than only its "@Selection" prefix, which would leave
                            // "_Ex" behind.
                            parsedString = Regex.Replace(parsedString, @"(?:@Selection_Ex|@Selection)",
                                selectionText.ToString(), RegexOptions.IgnoreCase);
                        }

                        // Remaining '@' tokens are treated as entity descriptions. A SortedList
                        // maps each description to its index; Add throws ArgumentException if two
                        // entities share a description.
                        if (serverFilters != null && parsedString.IndexOf('@') >= 0)
                        {
                            // Find all replace string matching @entityDescription and replace with the element selection (if any)
                            SortedList<string, int> entListForParsing = new SortedList<string, int>();

                            foreach (var item in dataDictionary.Entities.Values)
                            {
                                entListForParsing.Add(item.Description, item.Idx);
                            }

                            Predicate<UserSelection> universeSelectionPredicate = null;
                            // Descriptions are walked from the end of the sorted order, so
                            // "@Customer Group" is handled before "@Customer" and is not partly
                            // consumed by the shorter token. The Contains test is case-sensitive
                            // while the replacement ignores case.
                            for (int i = entListForParsing.Count - 1; i >= 0; i--)
                            {

                                if (parsedString.Contains("@" + entListForParsing.Keys[i]))
                                {
                                    // check if pager selection has been loaded
                                    if (screenSelects.Pages.ContainsKey(database) && screenSelects.Pages[database] != null)
                                    {
                                        // The predicate is created once and then reused; it
                                        // captures the loop variable i itself, so each call
                                        // compares against the entity index for the current
                                        // iteration.
                                        if (screenSelects.Pages[database].Exists(universeSelectionPredicate ?? (universeSelectionPredicate = p => p != null && p.EntityIdx == entListForParsing.Values[i])))
                                        {
                                            // When the entity has a pager, the current pager
                                            // element's text is used; if GetPagerText yields null,
                                            // the pager's filter text replaces the token instead.
                                            // Both branches continue so the selection fallback
                                            // does not run.
                                            string elem = GetPagerText(database, screenSelects, serverFilters, dataDictionary,
                                                                              entListForParsing.Values[i], entityElementsListFactory);
                                            if (elem != null)
                                            {
                                                parsedString = Regex.Replace(parsedString, "@" + entListForParsing.Keys[i],
                                                                             elem, RegexOptions.IgnoreCase);
                                                continue;
                                            }

                                            string filtersString = GetFiltersTextEx(database, screenSelects, serverFilters.GetPageFilter(database, entListForParsing.Values[i]), dataDictionary, entListForParsing.Values[i], SelectionExParser.LimitedDefaultConfigurations, entityElementsListFactory, localizer);

                                            parsedString = Regex.Replace(parsedString, "@" + entListForParsing.Keys[i],
                                                              filtersString, RegexOptions.IgnoreCase);
                                            continue;
                                        }
                                    }

                                    // Without a pager for the entity, the token is replaced by the
                                    // text of its ordinary selection filter.
                                    string filtersString1 = GetFiltersTextEx(database, screenSelects, serverFilters.GetSelectionFilter(database, entListForParsing.Values[i]), dataDictionary, entListForParsing.Values[i], SelectionExParser.LimitedDefaultConfigurations, entityElementsListFactory, localizer);
                                    parsedString = Regex.Replace(parsedString, "@" + entListForParsing.Keys[i],
                                                filtersString1, RegexOptions.IgnoreCase);
                                }
                            }
                        }
                    }
                }

                return parsedString;
            }

            return originalCaption;
        }

        /// <summary>
        /// Returns the text of the pager's current element for entity eIdx, shown as code,
        /// description or code with description per the entity's Display setting. Returns null when
        /// there is no pager entry for the database or entity, no active elements, or the pager
        /// element is not among them; callers treat null as "use filter text".
        /// </summary>
        public static string GetPagerText(string database, ClientFilters screenSelects, ServerFilters serverFilters, DataDictionary dd, int eIdx, IEntityElementsListFactory entityElementsListFactory)
        {
            string result = null;

            if (serverFilters.Pages.ContainsKey(database) && serverFilters.Pages[database] != null)
            {
                StringBuilder elemString = new StringBuilder();
                // Only the first pager entry for the entity is considered.
                var fParams = serverFilters.Pages[database].FirstOrDefault(x => x.EntityIdx == eIdx);
                if (fParams != null)
                {
                    List<Element> elements = entityElementsListFactory.Create(dd.Entities[eIdx], database,
                        screenSelects, dd).GetActiveElements(fParams);
                    if(elements == null || elements.Count == 0)
                        return null;
                    var element = elements.FirstOrDefault(el => el.Idx == fParams.PagerElementIdx);
                    if (element == null)
                        return null;


                    if (dd.Entities[eIdx].CoreEntity.Display == DisplayEnum.Code)
                    {
                        elemString.Append(element.Code);
                    }
                    else if(dd.Entities[eIdx].CoreEntity.Display == DisplayEnum.Description)
                    {
                        elemString.Append(CheckIfDayAndTranslate(eIdx, element.Description, element.Code));
                    }
                    else
                    {
                        elemString.Append(element.CodeAndDesc);
                    }
                        
                    result = elemString.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns "" for a null filter and the localized "None" when no element is active.
        /// Otherwise it shrinks the list for ranges and first/last intervals, then returns "All"
        /// when the count equals the entity's ItemNumber, "count / total" above the limit, and the
        /// joined elements in every other case.
        /// </summary>
        public static string GetFiltersTextEx(string database, ClientFilters clientFilters,
            FilterParams filterParams,
            DataDictionary dataDictionary,
            int entityIdx, SelectionExParser configurations, IEntityElementsListFactory entityElementsListFactory, IBoardLocalizer localizer)
        {
            if (filterParams == null)
                return string.Empty;


            // A null configuration means the parser's DefaultConfigurations.
            configurations = configurations ?? SelectionExParser.DefaultConfigurations;

            List<Element> elements = entityElementsListFactory.Create(dataDictionary.Entities[entityIdx], database,
                clientFilters,
                dataDictionary).GetActiveElements(filterParams);


            if (elements.Count == 0) return localizer.BoardLocalize("None");

            // A range keeps only the first and last element, so 5 active elements become 2.
            if (configurations.IsRange && elements.Count > 2)
            {
                elements = new List<Element> { elements.FirstOrDefault(), elements.LastOrDefault() };
            }

            // First and Last intervals reduce the list to a single element.
            if ((configurations.Interval == IntervalTypes.First) && elements.Count > 0)
                elements = new List<Element> { elements.FirstOrDefault() };
            
            if ((configurations.Interval == IntervalTypes.Last) && elements.Count > 0)
                elements = new List<Element> { elements.LastOrDefault() };
            
        

            // Layout and block selections count the possibly reduced list; otherwise the active
            // count recorded for the database and entity is used, or 0 when none is recorded for
            // the database.
            int count = configurations.IsLayoutOrBlockSelection ? elements.Count : 
                clientFilters.ActiveCountSelection[database] == null ? 0 : 
                clientFilters.ActiveCountSelection[database][entityIdx];
            
            int total = dataDictionary.Entities[entityIdx].CoreEntity.ItemNumber;

            if (count == total)
                return localizer.BoardLocalize("All");

            // Above the limit only the numbers are shown: 37 active of 120 with a limit of 10
            // gives "37 / 120".
            if (count > configurations.Limit)
                return count + " / " + total;

            // The separator depends on the interval type; each element is followed by it and the
            // last one is removed after the loop.
            string separator = EnumUtils.GetBoardString(configurations.Interval);
            StringBuilder sb = new StringBuilder(string.Empty);
            foreach (Element element in elements)
            {
                if (configurations.DisplayValue == CodeDesc.None)
                {
                    switch (dataDictionary.Entities[entityIdx].CoreEntity.Display)
                    {
                        case DisplayEnum.Code:
                            sb.Append(element.Code);
                            break;
                        case DisplayEnum.Description:
                            sb.Append(CheckIfDayAndTranslate(entityIdx, element.Description, element.Code));
                            break;
                        default:
                            sb.Append(element.CodeAndDesc);
                            break;
                    }
                }
                else
                {
                    switch (configurations.DisplayValue)
                    {
                        case CodeDesc.Code:
                            sb.Append(element.Code);
                            break;
                        case CodeDesc.Desc:
                            sb.Append(CheckIfDayAndTranslate(entityIdx, element.Description, element.Code));
                            break;
                        case CodeDesc.CodeDesc:
                            sb.Append(element.CodeAndDesc);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                sb.Append(separator);
            }

            // The list is non-empty here, so at least one separator was appended and removing it
            // leaves the elements joined.
            return sb.Remove(sb.Length - separator.Length, separator.Length).ToString();
        }

        /// <summary>
        /// For entity index 7 the code is read as an eight-digit year-month-day string in the
        /// invariant culture and shown as a current-culture short date; every other entity returns
        /// the description. A code in another format throws FormatException.
        /// </summary>
        public static string CheckIfDayAndTranslate(int entityIdx, string description, string code)
        {
            if (entityIdx == 7)
            {
                return DateTime.ParseExact(code, "yyyyMMdd", CultureInfo.InvariantCulture).ToString("d");
            }
            return description;
        }

        #endregion

        #region AdjustRatio and ratio methods

        /// <summary>
        /// Calcolates the window ratio
        /// </summary>
        public static Size AdjustRatio(Screen loadedScreen, AdjustRatioStrategy strategy)
        {
            // The target is the primary screen size in device-independent units.
            return AdjustRatio(loadedScreen, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight, strategy);
        }

        public static void AdjustRatioUsingRatio(Screen loadedScreen, Size ratioToApply, AdjustRatioStrategy strategy)
        {
			// The target is the design resolution multiplied by the given ratio on each axis; the
			// factors that AdjustRatio returns are discarded.
			AdjustRatio(loadedScreen, loadedScreen.ScreenResolution.Width * ratioToApply.Width, loadedScreen.ScreenResolution.Height * ratioToApply.Height, strategy);
		}

        /// <summary>
        /// Unlike CalculateRation this also supports DoNotConserveRatio, which scales each axis on
        /// its own, and it modifies the screen's controls and ScreenResolution. It returns (1,1)
        /// without changes for DoNotAdjust or an unchanged resolution.
        /// </summary>
        public static Size AdjustRatio(Screen loadedScreen, double screenWidth, double screenHeight, AdjustRatioStrategy strategy)
        {
            if (strategy == AdjustRatioStrategy.DoNotAdjust || (screenWidth == loadedScreen.ScreenResolution.Width
                && screenHeight == loadedScreen.ScreenResolution.Height))
            {
                return new Size(1, 1);
            }

            double _aspectRatioX = 1;
            double _aspectRatioY = 1;

            // WiderView scales by width only and applies the factor to both axes.
            if (strategy == AdjustRatioStrategy.WiderView)
            {
                _aspectRatioX = screenWidth / loadedScreen.ScreenResolution.Width;
                _aspectRatioY = _aspectRatioX;
            }
            else
            {
                // HigherView uses the smaller axis factor so both dimensions fit; the test mirrors
                // CalculateRation with the design resolution as the source.
                if (strategy == AdjustRatioStrategy.HigherView)
                {
                    double widthRatio = loadedScreen.ScreenResolution.Width / screenWidth;
                    double heightRatio = loadedScreen.ScreenResolution.Height / screenHeight;

                    if (loadedScreen.ScreenResolution.Width / heightRatio > screenWidth)
                    {
                        _aspectRatioX = 1 / widthRatio;
                    }
                    else
                    {
                        _aspectRatioX = 1 / heightRatio;
                    }

                    _aspectRatioY = _aspectRatioX;
                }
                else if (strategy == AdjustRatioStrategy.DoNotConserveRatio)
                {
                    // Axes scale independently: 1280x1024 to 1920x1228.8 gives 1.5 and 1.2.
                    _aspectRatioX = screenWidth / loadedScreen.ScreenResolution.Width;
                    _aspectRatioY = screenHeight / loadedScreen.ScreenResolution.Height;
                }
                else
                {
                    throw new NotSupportedException(Localize.Me("AdjustRatio strategy not supported."));
                }
            }

            // Size, position and internal layout scale for every child. Fonts follow the vertical
            // factor and corner radii the average of both, unless the control implements
            // INotAdjustAspectRatio. With factors 1.5 and 1.2, a control at (100,50) sized 200x100
            // moves to (150,60) at 300x120, fonts grow by 1.2 and radii by 1.35.
            foreach (BoardBaseControl theControl in loadedScreen.PageDesigner.Children)
            {
                theControl.ConfigurationProperties.Width *= _aspectRatioX;
                theControl.ConfigurationProperties.Height *= _aspectRatioY;

                theControl.AdjustInternalRatio(_aspectRatioX, _aspectRatioY);

                var location = loadedScreen.PageDesigner.GetPosition(theControl);
                loadedScreen.PageDesigner.SetPosition(theControl, new Point(location.X * _aspectRatioX, location.Y * _aspectRatioY));

                if (!(theControl is INotAdjustAspectRatio))
                {
                    AdjustFont(_aspectRatioY, theControl);
                    AdjustCornerRadius((_aspectRatioY + _aspectRatioX) / 2, theControl);
                }
            }

            // Update the runtime Screen Resolution
            loadedScreen.ScreenResolution = new Size(loadedScreen.ScreenResolution.Width * _aspectRatioX,
                                                     loadedScreen.ScreenResolution.Height * _aspectRatioY);

            // Because ScreenResolution now equals the target, another call with the same target
            // hits the early (1,1) return instead of scaling the controls twice.
            return new Size(_aspectRatioX, _aspectRatioY);
        }

        /// <summary>
        /// Finds the direct relations.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns></returns>
        public static List<Entity> FindDirectRelations(this Entity entity)
        {
            // Keeps the entities in MoreAggregate whose Level is exactly one above this entity's;
            // an entity at level 2 keeps only level-3 entries.
            List<Entity> directRelations = new List<Entity>();
            foreach (Entity item in entity.MoreAggregate)
            {
                if (item.Level == (entity.Level + 1))
                {
                    directRelations.Add(item);
                }
            }

            return directRelations;
        }

        #endregion

        #region Workstation

        /// <summary>
        /// The value is read once from a screen device context, obtained with a null window handle,
        /// and cached in _dpi; the context is released straight after the read.
        /// </summary>
        public static int DPI
        {
            get
            {
                if (_dpi == 0)
                {
                    var hWnd = new HandleRef(null, IntPtr.Zero);
                    var deviceContext = new HandleRef(null, GetDC(hWnd));
                    _dpi = GetDeviceCaps(deviceContext, 88);
                    ReleaseDC(hWnd, deviceContext);
                }

                return _dpi;
            }
        }

        /// <summary>
        /// FindOfficeVersion runs twice and reads the registry each time; only a recognized version
        /// counts as installed.
        /// </summary>
        public static bool IsInstalled(this OfficeApplication application)
        {
            return FindOfficeVersion(application) != OfficeVersion.NotFound &&
                   FindOfficeVersion(application) != OfficeVersion.NotSupported;
        }

        // Find the current version of Office
        public static OfficeVersion FindOfficeVersion(OfficeApplication application)
        {
            // Any registry exception is reported as NotFound.
            OfficeVersion ret;
            try
            {
                string key = string.Empty;
                switch (application)
                {
                        case OfficeApplication.Excel:
                        key = "Excel";
                        break;
                        case OfficeApplication.Powerpoint:
                        key = "PowerPoint";
                        break;
                        case OfficeApplication.Word:
                        key = "Word";
                        break;
                }

                // The default value of the CurVer key under ClassesRoot for the application, such
                // as "Word.Application.16", carries the version in its trailing digits. A missing
                // key or value gives NotFound; an unlisted application leaves the key prefix
                // empty.
                RegistryKey rk = Registry.ClassesRoot.OpenSubKey(key + ".Application\\CurVer\\", false);
                if (rk == null)
                    return OfficeVersion.NotFound;

                object value = rk.GetValue("");
                rk.Close();
                if (value == null)
                    return OfficeVersion.NotFound;

                // Suffixes 14 to 20 map to OfficeXPAndLater, 12 to Office2007, 11 to Office2003,
                // and anything else to NotSupported.
                string valueString = value.ToString();
                if (valueString.EndsWith("14") || valueString.EndsWith("15") || valueString.EndsWith("16") || valueString.EndsWith("17") || valueString.EndsWith("18") || valueString.EndsWith("19") || valueString.EndsWith("20"))
                {
                    ret = OfficeVersion.OfficeXPAndLater;
                }
                else if (valueString.EndsWith("12"))
                {
                    ret = OfficeVersion.Office2007;
                }
                else if (valueString.EndsWith("11"))
                {
                    ret = OfficeVersion.Office2003;
                }
                else
                {
                    ret = OfficeVersion.NotSupported;
                }
            }
            catch
            {
                ret = OfficeVersion.NotFound;
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// Exact floating-point comparison: all four sides must be identical, so 1 and 1.0000001
        /// differ.
        /// </summary>
        public static bool IsUniform(this Thickness t)
        {
            return t.Left == t.Top && t.Left == t.Right && t.Left == t.Bottom;
        }

        public static bool IsUniform(this CornerRadius t)
        {
            return t.TopLeft == t.TopRight && t.TopLeft == t.BottomLeft && t.TopLeft == t.BottomRight;
        }

        #region Hashing

        /// <summary>
        /// Hashes the bytes with the shared SHA1 instance.
        /// </summary>
        public static string GenerateHash(byte[] bytes)
        {
            return Hash(bytes, Sha1);
        }

        private static string Hash(byte[] bytes, SHA1 sha1)
        {
            // A SHA1 digest is 20 bytes, so the Base64 text is 28 characters ending in one '=';
            // after the character cleanup that '=' and any '+' or '/' become 'a'.
            string ret = Convert.ToBase64String(sha1.ComputeHash(bytes));
            ret = RemoveInvalidChars.Replace(ret, "a");
            return ret;
        }

        /// <summary>
        /// The text is hashed as UTF-16 little-endian bytes, so the same string always produces the
        /// same name, using the given SHA1 instance instead of the shared one.
        /// </summary>
        public static string GenerateHash(string imageName, SHA1 sha1)
        {
            return Hash(Encoding.Unicode.GetBytes(imageName), sha1);
        }

        public static string GenerateHash(string imageName)
        {
            return GenerateHash(imageName, Sha1);
        }

        #endregion

        /// <summary>
        /// Downloads a BLOB that is missing from the cache.
        /// The <c>object</c> type returned on success depends on the type of the BLOB.
        /// For images it is a <c>Uri</c>.
        /// For other media it is a BLOBPointer.
        /// For RTF text it is a FlowDocument.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="layout">The Layout that contains the BLOB</param>
        /// <param name="tblock"></param>
        /// <param name="onlyRtfOrImage">If true, will exclude all known text BLOBs from the download. This is used when the client only uses the BLOB as an Image, or RTF, so there is less network traffic.</param>
        public static void DownloadBLOBIfNeeded(this BoardDataViewValue value, Layout layout, InfocubeBlock tblock, bool onlyRtfOrImage)
        {
            // Work is done only for a non-empty BLOB list whose display value is still unresolved,
            // null or the list itself, and only when a layout provides the database name.
            if (value.OriginalValue is List<BLOBType> blobList && blobList.Count > 0)
            {
                if (value.UnformattedValue == null || value.UnformattedValue is List<BLOBType>)
                {
                    if (layout != null)
                    {
                        // The temporary media directory is created on demand before any file is
                        // written into it.
                        if (!Directory.Exists(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY))
                        {
                            Directory.CreateDirectory(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY);
                        }

                        // Each BLOB overwrites UnformattedValue, so with several BLOBs the last
                        // successful one is kept; a failure resets the value to null, but a later
                        // BLOB can still set it.
                        foreach (var blob in blobList)
                        {
                            try
                            {
                                if (tblock.Cube != null)
                                {
                                    /**
                                     * If we get here the blob code needs to be downloaded from the server because
                                     * the image has been modified or the link has not been found in the repo folder.
                                     *
                                     */


                                    if (tblock.Cube.DataType == DataTypeEnum.RichText)
                                    {
                                        // Rich text is turned into a FlowDocument straight from
                                        // the server stream; the stream is disposed after
                                        // conversion.
                                        using (MemoryStream genericStream = BoardServerInterface.BoardServerInterface.GetBLOBFile(layout.CoreLayout.DatabaseName, blob))
                                            value.UnformattedValue = FromMemoryStreamToFlowDocString(genericStream);
                                    }
                                    else
                                    {
                                        // Pictures go through the shared converter and only the
                                        // image's source URI is kept.
                                        if (tblock.Cube.DataType == DataTypeEnum.Picture)
                                        {
                                            var bitm = valueToImageSourceConverter.Convert(new object[] { blob, layout.CoreLayout.DatabaseName }, null, null, Thread.CurrentThread.CurrentCulture) as BitmapImage;
                                            if (bitm != null)
                                                value.UnformattedValue = bitm.UriSource;
                                        }
                                        else
                                        {
                                            // Media types are fetched only when the caller does
                                            // not restrict downloads to rich text and pictures.
                                            if (!onlyRtfOrImage)
                                            {
                                                if (tblock.Cube.DataType == DataTypeEnum.Html || tblock.Cube.DataType == DataTypeEnum.Pdf
                                                    || tblock.Cube.DataType == DataTypeEnum.Audio || tblock.Cube.DataType == DataTypeEnum.Flash
                                                    || tblock.Cube.DataType == DataTypeEnum.Video)
                                                {
                                                    // Get the blob extension
                                                    var extension = tblock.Cube.BLOBExtension;

                                                    // Get the folder and img name
                                                    var hashName =
                                                        GenerateHash(blob.GetStringForHash(
                                                            layout.CoreLayout.DatabaseName));
                                                    // The file name is the hash of the BLOB's hash
                                                    // string for the database plus the cube's BLOB
                                                    // extension, so the same BLOB maps to the same file
                                                    // in the temporary media directory.
                                                    var completeHashName =
                                                        BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY +
                                                        hashName + extension;

                                                    if (File.Exists(completeHashName))
                                                    {
                                                        // An existing file is made writable first, because
                                                        // FileMode.Create cannot overwrite a read-only file.
                                                        var fi = new FileInfo(completeHashName);
                                                        fi.IsReadOnly = false;
                                                    }

                                                    using (MemoryStream result = BoardServerInterface.BoardServerInterface.GetBLOBFile(layout.CoreLayout.DatabaseName, blob))
                                                    {
                                                        using (var fileStream = new FileStream(completeHashName, FileMode.Create))
                                                        {
                                                            // Rewinding makes the copy start at the first byte
                                                            // wherever the stream position was left.
                                                            result.Seek(0, SeekOrigin.Begin);

                                                            // The data is copied in buffer-sized chunks until
                                                            // Read returns 0.
                                                            var buffer = new byte[262144];
                                                            int read;
                                                            while ((read = result.Read(buffer, 0, buffer.Length)) != 0)
                                                            {
                                                                fileStream.Write(buffer, 0, read);
                                                            }
                                                        }
                                                    }

                                                    value.UnformattedValue = new BLOBPointer { Uri = new Uri(completeHashName) };
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // Any failure for this BLOB clears the value and the loop moves on
                                // to the next BLOB.
                                value.UnformattedValue = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the og flowdoc str.
        /// </summary>
        /// <param name="readStream">The read stream.</param>
        /// <returns></returns>
        public static FlowDocument FromMemoryStreamToFlowDocString(MemoryStream readStream)
        {
            // Copies the whole stream from its start into a new MemoryStream and deserializes a
            // FlowDocument from the copy; the copy is disposed after deserialization.
            FlowDocument blobFlowdoc = null;
            using (var myMemoryStream = new MemoryStream())
            {
                readStream.Seek(0, SeekOrigin.Begin);
                var buffer = new byte[262144];
                int read;
                while ((read = readStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    myMemoryStream.Write(buffer, 0, read);
                }

                blobFlowdoc = SerializationHelper.DeserializeFlowDocumentFromStream(myMemoryStream);
            }
            // A NaN PageWidth lets the document's width follow its container instead of a fixed
            // page width.
            blobFlowdoc.PageWidth = Double.NaN;

            return blobFlowdoc;
        }

        /// <summary>
        /// Determines whether there is any win32stuff handles in the file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>
        ///   <c>true</c> if the specified file has active handles; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasActiveHandles(this FileInfo file)
        {
            // Tries to open the file exclusively for reading and writing and closes it at once; an
            // IOException means another handle is open. FileNotFoundException also derives from
            // IOException, so a missing file reports true, while UnauthorizedAccessException
            // propagates.
            try
            {
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }
            catch (IOException)
            {
                return true;
            }

            return false;
        }

        public static bool IsInsideActiveATOContainer(this IDataEntryControl control)
        {
            // False when the control has no ATO container or the container is inactive.
            var tuner = control.GetMyATOContainer();
            return tuner != null && tuner.IsActive;
        }

        /// <summary>
        /// Check that this component has not active children. In affermative case, block other tuners.
        /// </summary>
        public static void BlockUnBlockTuners(this IATOContainer me)
        {
            // If any data-entry child reports ongoing data entry through its owner screen object,
            // every tuner is disabled; otherwise all are enabled again.
            bool isDataEntryInProgress = me.AllChildren.OfType<IDataEntryControl>().Where(x => x.OwnerScreenObj.IsControlDoingDataEntry(x.ID)).Count() > 0;
            foreach (var tuner in me.Tuners)
                tuner.IsEnabled = !isDataEntryInProgress;
        }

        /// <summary>
        /// Control If i'm active or not. If I'am'n active There is'n other ATO nested and I'am not inside another ATO
        /// </summary>
        public static void SwitchIsActive(this IATOContainer me, IATOContainer myContainer, IEnumerable myBaseChildren)
        {
            // Checks run in this order, each refusal showing a warning and leaving IsActive
            // unchanged: an active enclosing container, turning off while tuners exist, turning on
            // while any pager child exists, and any other active ATO among the containers of
            // myBaseChildren. Only when all pass is IsActive toggled.
            if (myContainer != null && myContainer.IsActive)
            {
                // Cannot put Active Pager inside another (check at Active pager level)
                BoardMessageBox.Show("You cannot nest an ATO inside another one.", "Error",
                                     MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (me.IsActive)
            {
                if (me.Tuners.Count() > 0)
                {
                    BoardMessageBox.Show("You cannot disable an ATO if it contains an ATO Pager.", "Error",
                                     MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            else
            {
                if (me.AllChildren.Count(x => x is IPagerControl) > 0)
                {
                    BoardMessageBox.Show("You cannot enable an ATO if it contains a Pager.", "Error",
                                     MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            // This scan runs in both directions, so switching off is also refused while another
            // active ATO is among the containers.
            List<UIElement> containers = myBaseChildren.GetAllContainers();
            foreach (var container in containers.OfType<IATOContainer>())
            {
                if (container.IsActive && container != me)
                {
                    BoardMessageBox.Show("You cannot nest an ATO inside another one.", "Error",
                                     MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }

            me.IsActive = !me.IsActive;
        }


        #region SaveInClipboard

        /// <summary>
        /// Saves the in clipboard.
        /// </summary>
        /// <param name="scr">The SCR.</param>
        public static void SaveInClipboard(Screen scr)
        {
            // Up to 10 attempts are made, 100 ms apart, about one second in all, because
            // Clipboard.SetData throws when the clipboard cannot be opened, for example while
            // another process holds it. After the tenth failure the method returns silently.
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    Clipboard.SetData(DataFormats.Xaml, XamlWriter.Save(scr));
                    break;
                }
                catch
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Saves the in clipboard.
        /// </summary>
        /// <param name="listOfControls">The selected controls.</param>
        public static void SaveInClipboard(ArrayList listOfControls)
        {
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    Clipboard.SetData(DataFormats.Xaml, XamlWriter.Save(listOfControls));
                    break;
                }
                catch
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Gets the screen from clipboard.
        /// </summary>
        /// <returns></returns>
        public static Screen GetScreenFromClipboard()
        {
            // An empty or missing clipboard string and a XAML parse failure both yield a new empty
            // Screen; XAML that parses to another type yields null because of the as cast.
            string XamlData = (string)Clipboard.GetData(DataFormats.Xaml);
            Screen s;

            if (!string.IsNullOrEmpty(XamlData))
            {
                try
                {
                    s = XamlReader.Load(new XmlTextReader(new StringReader(XamlData))) as Screen;
                }
                catch
                {
                    s = new Screen();
                }
            }
            else
            {
                return new Screen();
            }
            return s;
        }

        /// <summary>
        /// Used to retrieve Board Object from Clipboard (at the moment just Board locks)
        /// </summary>
        /// <returns></returns>
        public static object GetFromClipboard()
        {
            // Returns whatever object the XAML produces, or null for an empty clipboard or a parse
            // failure.
            string XamlData = (string)Clipboard.GetData(DataFormats.Xaml);
            object o;

            if (!string.IsNullOrEmpty(XamlData))
            {
                try
                {
                    o = XamlReader.Load(new XmlTextReader(new StringReader(XamlData)));
                }
                catch
                {
                    o = null;
                }
            }
            else
            {
                return null;
            }
            return o;
        }

        #endregion

        /// <summary>
        /// Copies the image to temp dir and then returns its path
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        static string SaveTmpImage(BitmapSource source)
        {
            // A new GUID makes each file name unique under the "Board" folder of the temp path;
            // the caller deletes the file.
            string target = Path.GetTempPath() + "Board\\" + Guid.NewGuid() + ".jpeg";
            FileStream stream = new FileStream(target, FileMode.Create);

            var encoder = new JpegBitmapEncoder();

            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.Save(stream);

            stream.Close();

            return target;
        }

        /// <summary>
        /// Copies the image to temp dir and then embeds the image into the doc for good
        /// </summary>
        /// <param name="source"></param>
        public static void InsertImageInDocument(Word.Document doc, Word.Range range, BitmapSource source, string xaml)
        {
            object oRange = range;

            string tmpPath = SaveTmpImage(source);

            // The picture is embedded rather than linked, so the temporary file can be deleted
            // right after insertion without breaking the document.
            Word.InlineShape shape = doc.InlineShapes.AddPicture(tmpPath, LinkToFile: false, SaveWithDocument: true, Range: oRange);

            ReportingUtilities.SetOfficeImageField(shape, xaml);

            File.Delete(tmpPath);
        }

        public static void InsertImageInSlide(Microsoft.Office.Interop.PowerPoint.Slide slide, BitmapSource source, string xaml, double top, double left, Shape originalShape = null)
        {
            // PowerPoint receives the image through the clipboard, so the user's clipboard content
            // is saved first and restored after the paste.
            object backupClipboard = Utils.SaveClipboardContent();
            Clipboard.Clear();
            Clipboard.SetImage(source);

            var shapeRange = slide.Shapes.Paste();
            Clipboard.Clear();
            Utils.RestoreClipboardContent(backupClipboard);

            // Office collections are 1-based, so index 1 is the first pasted shape.
            Shape shape = shapeRange[1];

            // When replacing an existing shape its size is copied; the position is set only when
            // both top and left are numbers, and NaN in either leaves PowerPoint's paste position.
            if(originalShape != null)
            {
                shape.Width = originalShape.Width;
                shape.Height = originalShape.Height;
            }

            if (!Double.IsNaN(top) && !Double.IsNaN(left))
            {
                shape.Top = (float)top;
                shape.Left = (float)left;
            }

            // The XAML is attached to the shape only for Office 2007 or later as reported by the
            // reporting utilities.
            OfficeVersion version = ReportingUtilities.FindOfficeVersion(OfficeApplication.Powerpoint);

            if (!string.IsNullOrEmpty(xaml))
            {

                if (version == OfficeVersion.Office2007 || version == OfficeVersion.OfficeXPAndLater)
                {
                    ReportingUtilities.SetOfficeImageField(shape, xaml);
                }
            }
        }

        /// <summary>
        /// Primary-screen size in device-independent units times the window's device transform;
        /// 1536x864 at 125% scaling, with M11 and M22 of 1.25, gives 1920x1080. Without a main
        /// window the unscaled values are returned.
        /// </summary>
        public static Size GetScreenSizeInRealPixels()
        {
            Window wnd = Application.Current.MainWindow;

            if (wnd == null)
                return new Size(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);

            PresentationSource source = PresentationSource.FromVisual(wnd);
            Matrix m = source.CompositionTarget.TransformToDevice;

            double dpiXRatio = SystemParameters.PrimaryScreenWidth * m.M11;
            double dpiYRatio = SystemParameters.PrimaryScreenHeight * m.M22;

            return new Size(dpiXRatio, dpiYRatio); 
        }

        /// <summary>
        /// dpiXRatio / 96 equals M11, so the value is multiplied by the horizontal scale: 100 at
        /// 150% becomes 150. Without a main window or presentation source the value is returned
        /// unchanged.
        /// </summary>
        public static double ToWPFXPixels(this double x)
        {
            if (Application.Current.MainWindow == null)
                return x;

            PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
            if(source == null)
                return x;
            double dpiXRatio = 96 * source.CompositionTarget.TransformToDevice.M11;
            return x * dpiXRatio / 96;
        }

        /// <summary>
        /// Divides each coordinate by the display scale: (100,100) at 125% becomes (80,80). Without
        /// a main window or presentation source the point is returned unchanged.
        /// </summary>
        public static Point ToRealPixels(this Point location)
        {
            if (Application.Current.MainWindow == null)
                return location;

            PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
            if(source == null)
                return location;
            double dpiXRatio = 96 * source.CompositionTarget.TransformToDevice.M11;
            double dpiYRatio = 96 * source.CompositionTarget.TransformToDevice.M22;

            return new Point(location.X * 96 / dpiXRatio, location.Y * 96 / dpiYRatio);
        }

        public static Point TransformToScreen(Point point, Visual relativeTo)
        {
            // (0,0) is returned when the visual is not hosted in an HwndSource.
            HwndSource hwndSource = PresentationSource.FromVisual(relativeTo) as HwndSource;
            if (hwndSource == null)
			{
                return new Point(0, 0);
			}
            Visual rootVisual = hwndSource.RootVisual;

            // Transform the point from the visual to the root.
            GeneralTransform transformToRoot = relativeTo.TransformToAncestor(rootVisual);
            Point pointRoot = transformToRoot.Transform(point);

            // Transform the point from the root to client coordinates.
            Matrix m = Matrix.Identity;

            // The root visual's own transform and offset are applied so the point is in the
            // window's client coordinates before the DPI conversion.
            Transform transform = VisualTreeHelper.GetTransform(rootVisual);
            if (transform != null)
            {
                m = Matrix.Multiply(m, transform.Value);
            }

            Vector offset = VisualTreeHelper.GetOffset(rootVisual);
            m.Translate(offset.X, offset.Y);

            Point pointClient = m.Transform(pointRoot);

            // Consider the DPI settings.
            pointClient = hwndSource.CompositionTarget.TransformToDevice.Transform(pointClient);

            // Rounds half away from zero: 10.5 becomes 11 and -10.5 becomes -11.
            POINT pt = new POINT
            {
                x = (0 < pointClient.X) ? (int)(pointClient.X + 0.5) : (int)(pointClient.X - 0.5),
                y = (0 < pointClient.Y) ? (int)(pointClient.Y + 0.5) : (int)(pointClient.Y - 0.5)
            };

            // Transform the point to screen coordinates.
            POINT ptScreen = pt;
            // ptScreen is the same object as pt because POINT is a class; the native call fills it
            // with screen coordinates in place.
            ClientToScreen(hwndSource.Handle, ptScreen);

            return new Point(ptScreen.x, ptScreen.y);
        }

        /// <summary>
        /// A class with sequential layout, so the runtime passes it by reference to ClientToScreen
        /// and copies the results back.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Gets the relative position.
        /// </summary>
        /// <param name="current">The current.</param>
        /// <param name="relativeTo">The relative to.</param>
        /// <param name="startingPoint">The starting point.</param>
        /// <returns></returns>
        public static Point GetRelativePosition(Visual current, Visual relativeTo, Point startingPoint)
        {
            // TransformToAncestor throws InvalidOperationException when relativeTo is not an
            // ancestor of current.
            GeneralTransform gt = current.TransformToAncestor(relativeTo);
            return gt.Transform(startingPoint);
        }

        public static string FromFlowDocToHTML(FlowDocument document)
        {
            // Empty paired elements are rewritten as self-closing ones with a Display="list-item"
            // attribute added, so <Paragraph FontSize="12"></Paragraph> becomes a self-closing
            // Paragraph with FontSize="12" Display="list-item". string.Replace rewrites every
            // identical occurrence at once.
            string value = FromFlowDocToString(document);

            //HTML Converter does not manage paragraph without children, so we replace all paragraph without children with paragraph with empty field
            MatchCollection matches = Regex.Matches(value, @"(<\s*(?'tagname'\w*)?(?'attributes'[^>]*)><\/\k'tagname'>)");
            foreach (Match match in matches)
            {
                var tagName = match.Groups["tagname"];
                var attributes = match.Groups["attributes"] + " " + "Display=\"list-item\"";
                var replace = string.Format(@"<{0} {1} />", tagName, attributes);
                value = value.Replace(match.Value, replace);
            }

            // The fragment is wrapped in a FlowDocument root with the WPF XAML namespaces before
            // conversion; noPreValues is passed as false.
            string html = HtmlFromXamlConverter.ConvertXamlToHtml(
                               string.Format(
                                   "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">{0}</FlowDocument>"
                                   , value), noPreValues: false);
            return html;
        }

        //Manage text with tables and custom xaml styles
        public static string FromFlowDocToString(FlowDocument value)
        {
            // A null document gives an empty string. Each BlockUIContainer triggers its own
            // warning box, but the whole content, those blocks included, is still saved as XAML.
            string result = string.Empty;

            if (value != null)
            {
                FlowDocument document = value;
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);

                foreach (var block in value.Blocks)
                {
                    if (block is BlockUIContainer)
                    {
                        BoardMessageBox.Show("Images and MediaElements are not supported", "ToolBox Printing Annotation",
                               MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    range.Save(stream, DataFormats.Xaml);

                    // The stream is rewound after saving so the reader starts from the first byte.
                    stream.Seek(0, SeekOrigin.Begin);
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        result = sr.ReadToEnd();
                    }
                }
            }
            return result;
        }

        public static BitmapImage GetImageFromPath(string path)
        {
            var image = new BitmapImage();

            image.BeginInit();

            // Pack URIs use default caching. Other paths load fully at EndInit and bypass the
            // image cache, so the file is not kept open and a changed file on disk is read again
            // on the next load.
            if (path.StartsWith("pack://"))
            {
                image.CacheOption = BitmapCacheOption.Default;
                image.CreateOptions = BitmapCreateOptions.None;
            }
            else
            {
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            }

            image.UriSource = new Uri(path);
            image.EndInit();
            return image;
        }

        public static FlowDocument FromStringToFlowDoc(string str)
        {
            // The string is encoded as UTF-8 and loaded as XAML into an empty document. An empty
            // string, a null string whose encoding throws, or invalid XAML all yield a document
            // with empty text.
            FlowDocument doc = new FlowDocument();
            TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);

            Encoding enc = Encoding.UTF8;

            try
            {
                var v = enc.GetBytes(str);
                if (v.Length > 0)
                {
                    using (MemoryStream stream = new MemoryStream(v, 0, v.Length, true, true))
                    {
                        range.Load(stream, DataFormats.Xaml);
                    }
                }
                else
                {
                    range.Text = "";
                }
            }
            catch (Exception)
            {
                range.Text = "";
            }
            return doc;
        }

        public static void CheckThemeResources(FrameworkElement control)
        {
            // If the theme dictionary is already merged, matched by its exact source string,
            // nothing is added.
            foreach (ResourceDictionary rd in control.Resources.MergedDictionaries)
            {
                if (rd.Source != null && rd.Source.OriginalString == "pack://application:,,,/BoardUILibrary;component/BoardStyles/Theme/Theme.xaml")
                {
                    return;
                }
            }

            try
            {
                ResourceDictionary rd = new ResourceDictionary() { Source = new Uri("pack://application:,,,/BoardUILibrary;component/BoardStyles/Theme/Theme.xaml") };
                // Inserting at index 0 puts the theme first; WPF searches merged dictionaries from
                // last to first, so dictionaries already present override it. Load failures are
                // swallowed.
                control.Resources.MergedDictionaries.Insert(0, rd);
            }
            catch { }
        }

        public static bool IsMouseOverFrameworkElement(FrameworkElement cp)
        {
            if (cp == null)
                return false;
            Point mp = Mouse.GetPosition(cp);
            // Strict comparisons, so a pointer exactly on the left or top edge counts as outside;
            // a null element gives false.
            return mp.X > 0 && mp.X < cp.ActualWidth && mp.Y > 0 && mp.Y < cp.ActualHeight;
        }

        #region Visual Tree Helper

        /// <summary>
        /// Returning true makes NavigateVisualTree descend into that child.
        /// </summary>
        public delegate bool NavigateVisualTreeDelegate(DependencyObject element, object parameter);

        /// <summary>
        /// Navigates visual children only, without following ContentControl content.
        /// </summary>
        public static void NavigateVisualTree(DependencyObject element, NavigateVisualTreeDelegate callback,
                                      object callbackParameter)
        {
            NavigateVisualTree(element, callback, callbackParameter, false);
        }

        /// <summary>
        /// Navigate through a visual tree, calling the callback on every found child
        /// </summary>
        /// <param name="element">Element to start to navigate.</param>
        /// <param name="callback">The callback. If false is returned, will not navigate deeper inside</param>
        public static void NavigateVisualTree(DependencyObject element, NavigateVisualTreeDelegate callback,
            object callbackParameter, bool navigateContent)
        {
            if (element == null)
            {
                return;
            }

            // Each visual child is passed to the callback and recursed into only when it returns
            // true. The recursion uses the three-argument overload, so content navigation applies
            // only to the starting element.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); ++i)
            {
                var theChild = VisualTreeHelper.GetChild(element, i);

                if (theChild is DependencyObject && callback((DependencyObject)theChild, callbackParameter))
                {
                    NavigateVisualTree((DependencyObject)theChild, callback, callbackParameter);
                }
            }

            // With navigateContent, a ContentControl's Content is also passed to the callback and
            // visited when accepted.
            if (navigateContent && element is ContentControl)
            {
                if (callback((DependencyObject)((ContentControl)element).Content, callbackParameter))
                {
                    NavigateVisualTree((DependencyObject)((ContentControl)element).Content, callback, callbackParameter);
                }
            }
        }

        public static List<DependencyProperty> GetDependencyProperties(DependencyObject element)
        {
            // A null element gives null, not an empty list.
            if (element == null) return null;

            List<DependencyProperty> properties = new List<DependencyProperty>();
            // Public static members, inherited ones included, are scanned; fields and properties
            // of DependencyProperty type are returned, which includes attached properties
            // registered as static fields on those classes.
            var members = element.GetType().GetMembers(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            foreach (MemberInfo member in members)
            {
                DependencyProperty property = GetDependencyProperty(member, element);
                if (property != null)
                {
                    properties.Add(property);
                }
            }

            return properties;
        }

        public static void PrintToConsoleDepencyPropertiesList(object obj)
        {
        }


        /// <summary>
        /// Get a dependency property associated with the passed memberInfo, if applicable
        /// </summary>
        /// <param name="member">Member (field, property or method) that could potentially be associated with a dependency property.</param>
        /// <param name="element">The dependency object the property must apply to</param>
        /// <returns></returns>
        private static DependencyProperty GetDependencyProperty(MemberInfo member, DependencyObject element)
        {
            DependencyProperty property = null;

            // The members are static, so the element argument to GetValue is ignored by
            // reflection.
            if (member.MemberType == MemberTypes.Field)
            {
                FieldInfo field = (FieldInfo)member;
                if (typeof(DependencyProperty).IsAssignableFrom(field.FieldType))
                {
                    property = (DependencyProperty)field.GetValue(element);
                }
            }
            else if (member.MemberType == MemberTypes.Property)
            {
                PropertyInfo prop = (PropertyInfo)member;
                if (typeof(DependencyProperty).IsAssignableFrom(prop.PropertyType))
                {
                    property = (DependencyProperty)prop.GetValue(element, null);
                }
            }

            return property;
        }

        /// <summary>
        /// Get the effective binding mode for the given property and binding
        /// </summary>
        /// <param name="element">Element containing the property</param>
        /// <param name="property">Dependency property of the element</param>
        /// <param name="binding">BindingExpression of the property</param>
        /// <returns>The effective binding mode</returns>
        public static BindingMode GetEffectiveBindingMode(DependencyObject element, DependencyProperty property, Binding binding)
        {
            // An explicit binding mode wins. Otherwise TwoWay is returned when the property's
            // framework metadata binds two-way by default, and OneWay in every other case.
            if (binding.Mode != BindingMode.Default)
            {
                return binding.Mode;
            }

            FrameworkPropertyMetadata metadata = property.GetMetadata(element) as FrameworkPropertyMetadata;
            if (metadata != null)
            {
                if (metadata.BindsTwoWayByDefault)
                {
                    return BindingMode.TwoWay;
                }
            }

            return BindingMode.OneWay;
        }

        public static Binding CloneBinding(Binding input)
        {
            // Copies every public settable property whose value is not null onto a new Binding;
            // reference values such as Source and Converter are shared with the original, not
            // copied.
            Binding clone = new Binding();

            var properties = input.GetType().GetProperties();
            foreach (var item in properties)
            {
                if (item.GetSetMethod() != null && item.GetValue(input, null) != null)
                {
                    item.SetValue(clone, item.GetValue(input, null), null);
                }
            }

            return clone;
        }

        /// <summary>
        /// Does a fold right operation to execute an action on all children
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dep"></param>
        /// <param name="action"></param>
        public static void MapRecursive<T>(DependencyObject dep, Action<T> action)
            where T : DependencyObject
        {
            // Depth-first pre-order over the visual tree: the action runs on an element before its
            // children, for every element of type T.
            if (dep == null)
            {
                return;
            }

            if (dep is T)
            {
                action((T)dep);
            }
            int childrenCount = VisualTreeHelper.GetChildrenCount(dep);
            for (int i = 0; i < childrenCount; ++i)
            {
                DependencyObject child = VisualTreeHelper.GetChild(dep, i);
                MapRecursive(child, action);
            }
        }

        /// <summary>
        /// Walks up the visual tree to find object of type T,
        /// starting from initial object
        /// </summary>
        /// <param name="element">Must be of type <code>DependencyObject</code></param>
        /// <param name="type"></param>
        public static DependencyObject FindParent(FrameworkElement element, Type type)
        {
            // Walks logical parents through FrameworkElement.Parent starting above the element, so
            // the element itself is never returned. Returns the first ancestor assignable to the
            // type, or null at the top or at a non-FrameworkElement parent.
            DependencyObject parent = element.Parent;
            if (parent == null) return null;

            while (!type.IsAssignableFrom(parent.GetType()) && !parent.GetType().Equals(type))
            {
                if (parent is FrameworkElement)
                {
                    parent = ((FrameworkElement)parent).Parent;
                    if (parent == null) return null;
                }
                else return null;
            }

            return parent;
        }

        /// <summary>
        /// Walks up the visual tree to find an element with a specific name and type of T,
        /// starting from the given element and using its VisualTreeHelper
        /// </summary>
        /// <param name="element">Must be of type <code>DependencyObject</code></param>
        /// <param name="strCtrlName">name of container to search for</param>
        public static DependencyObject FindVisualParent(FrameworkElement element, string strCtrlName)
        {
            //Debug assertions
            if (element != null && !element.IsArrangeValid)
            {
                // A layout pass is forced when the element has not been arranged; if it still is
                // not arranged, an exception is thrown, so this must be called after layout.
                element.UpdateLayout();
                if (!element.IsArrangeValid)
                {
                    throw new Exception(Localize.Me
                                       ("(debug) The element has not yet been measured. The complete control hierarchy has not yet been created. You need to perform this operation after the layout has been determined (for example in the OnRender method)"));
                }
            }

            // Walks visual parents until one's Name equals strCtrlName; null when the tree ends or
            // a non-FrameworkElement parent is reached.
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            if (parent == null) return null;
            string name = null;
            while (strCtrlName != name)
            {
                if (parent is FrameworkElement)
                {
                    parent = VisualTreeHelper.GetParent(parent);
                    if (parent == null) return null;
                    name = ((FrameworkElement)parent).Name;
                }
                else return null;
            }

            return parent;
        }

        /// <summary>
        /// Uses GetParentObject at each step, so the search crosses both logical and visual links
        /// until an ancestor of type T is found, or returns null at the root.
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : class
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            var parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return TryFindParent<T>(parentObject);
        }

        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null) return null;

            //handle content elements separately
            ContentElement contentElement = child as ContentElement;
            // Content elements such as text runs have no visual parent, so their content or
            // logical parent is used instead.
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            //also try searching for parent in framework elements (such as DockPanel, etc)
            FrameworkElement frameworkElement = child as FrameworkElement;
            // A FrameworkElement without a logical parent, such as a template part, falls through
            // to its visual parent.
            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }

            //if it's not a ContentElement/FrameworkElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }


        /// <summary>
        /// Walks up the visual tree to find object of type T,
        /// starting from initial object
        /// </summary>
        /// <param name="element">Must be of type <code>DependencyObject</code></param>
        /// <param name="type"></param>
        public static DependencyObject FindVisualParent(FrameworkElement element, Type type)
        {
            // Same layout check as the name-based overload, then visual parents are walked until
            // one is assignable to the type; null at the root or at a non-FrameworkElement parent.
            if(element == null)
                return null;

            if (element != null && !element.IsArrangeValid)
            {
                element.UpdateLayout();
                if (!element.IsArrangeValid)
                {
                    throw new Exception(Localize.Me("(debug) The element has not yet been measured. The complete control hierarchy has not yet been created. You need to perform this operation after the layout has been determined (for example in the OnRender method)"));
                }
            }

            DependencyObject parent = VisualTreeHelper.GetParent(element);
            if (parent == null) return null;

            while (!type.IsAssignableFrom(parent.GetType()) && !parent.GetType().Equals(type))
            {
                if (parent is FrameworkElement)
                {
                    parent = VisualTreeHelper.GetParent(parent);
                    if (parent == null) return null;

                }
                else return null;
            }

            return parent;
        }

        /// <summary>
        /// Check whether an object type is the same of the passed one. In case it is, charge it in a List. 
        /// Repeat the ricorsive call.
        /// </summary>
        /// <param name="childUiEl"></param>
        /// <param name="type2Find"></param>
        /// <returns></returns>
        public static List<DependencyObject> FindLogicControl(DependencyObject childUiEl, Type type2Find)
        {
            // Depth-first over logical children; each match is added before its own descendants.
            var TheFoundControls = new List<DependencyObject>();

            IEnumerable listChild = LogicalTreeHelper.GetChildren(childUiEl);
            foreach (var item in listChild)
            {
                if (item is DependencyObject)
                {
                    // Matches the exact runtime type only, so subclasses of type2Find are not
                    // collected; non-DependencyObject children such as strings are skipped.
                    if (item.GetType() == type2Find)
                    {
                        TheFoundControls.Add((DependencyObject)item);
                    }
                    TheFoundControls.AddRange(FindLogicControl((DependencyObject)item, type2Find));
                }
            }
            return TheFoundControls;
        }

        /// <summary>
        /// Check whether an object type is the same of the passed one. In case it is, charge it in a List. 
        /// Repeat the ricorsive call.
        /// </summary>
        /// <param name="childUiEl"></param>
        /// <param name="type2Find"></param>
        /// <returns></returns>
        public static List<DependencyObject> FindControl(DependencyObject childUiEl, Type type2Find)
        {
            // Every FrameworkElement visited, at every recursion level, gets an UpdateLayout call;
            // an exception is thrown only for a visible element that is still not arranged.
            if (childUiEl is FrameworkElement)
            {
                ((FrameworkElement)childUiEl).UpdateLayout();
                if (!((FrameworkElement)childUiEl).IsArrangeValid && ((FrameworkElement)childUiEl).IsVisible)
                {
                    throw new Exception(Localize.Me("(debug) The element has not yet been measured. The complete control hierarchy has not yet been created. You need to perform this operation after the layout has been determined (for example in the OnRender method)"));
                }
            }

            var TheFoundControls = new List<DependencyObject>();

            // Visual children are searched depth-first with an exact runtime type match, parents
            // before descendants.
            int childCount = VisualTreeHelper.GetChildrenCount(childUiEl);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(childUiEl, i);
                if (child.GetType() == type2Find)
                {
                    TheFoundControls.Add(child);
                }
                TheFoundControls.AddRange(FindControl(child, type2Find));
            }

            return TheFoundControls;
        }

        /// <summary>
        /// Only direct children are searched and the first one with the given name is returned; a
        /// null container gives null.
        /// </summary>
        public static FrameworkElement FindControl(System.Windows.Controls.Panel container, string ctrlName)
        {
            if (container == null)
                return null;

            foreach (FrameworkElement item in container.Children)
            {
                if (item.Name == ctrlName)
                    return item;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// True unless the screen has pending data entry and the user answers No.
        /// </summary>
        public static bool CheckPendingDataEntry(Screen scr)
        {
            if (scr.HasPendingDataEntry)
            {
                MessageBoxResult result = BoardMessageBox.Show("You have at least one pending data entry.\r\nDo you want to continue?",
                    "Pending Data Entry", MessageBoxButton.YesNo, MessageBoxImage.Warning);

                if (result == MessageBoxResult.No)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Captures the whole desktop into PNG bytes: a compatible memory context and bitmap are
        /// created, the screen is copied in with BitBlt, and the GDI objects are released before
        /// encoding. Returns null when the bitmap cannot be created.
        /// </summary>
        public static byte[] CaptureDesktop()
        {
            SIZE size;
            System.Drawing.Bitmap bitmap;
            IntPtr bitmapHandle, screenDc, memDc, intPtrPrevious;

            // The desktop context taken here is released after the copy against the same desktop
            // window handle.
            screenDc = Win32Stuff.GetDC(Win32Stuff.GetDesktopWindow());
            memDc = GDIStuff.CreateCompatibleDC(screenDc);
            // Width and height for the capture bitmap come from these two GetSystemMetrics reads.
            size.cx = Win32Stuff.GetSystemMetrics(0);
            size.cy = Win32Stuff.GetSystemMetrics(1);

            bitmapHandle = GDIStuff.CreateCompatibleBitmap(screenDc, size.cx, size.cy);

            if (bitmapHandle != IntPtr.Zero)
            {
                // The previously selected object is kept so it can be put back into the memory
                // context before that context is deleted.
                intPtrPrevious = GDIStuff.SelectObject(memDc, bitmapHandle);

                GDIStuff.BitBlt(memDc, 0, 0, size.cx, size.cy, screenDc, 0, 0, GDIStuff.SRCCOPY);
                // The bitmap is deselected before the context is deleted and before it is
                // converted and freed.
                GDIStuff.SelectObject(memDc, intPtrPrevious);

                GDIStuff.DeleteDC(memDc);
                Win32Stuff.ReleaseDC(Win32Stuff.GetDesktopWindow(), screenDc);

                // FromHbitmap makes a GDI+ bitmap from the handle, after which the native bitmap
                // is deleted and only the GDI+ copy is used.
                bitmap = System.Drawing.Image.FromHbitmap(bitmapHandle);
                GDIStuff.DeleteObject(bitmapHandle);
                GC.Collect();

                // The bitmap is encoded to PNG in memory and the byte array is returned after the
                // GDI+ bitmap is disposed.
                byte[] result;
                using (MemoryStream ms = new MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    result = ms.ToArray();
                }
                bitmap.Dispose();

                return result;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Pixel width cx and height cy of the capture in CaptureDesktop; both fields are assigned
        /// before use.
        /// </summary>
        public struct SIZE
        {
            public int cx;
            public int cy;
        }
    }
}
