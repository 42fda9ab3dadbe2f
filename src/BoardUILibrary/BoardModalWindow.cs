/*
 * Shows content as a modal dialog in one of three hosts, chosen in the constructor: a RibbonWindow
 * run with ShowDialog when a WPF Application exists, a Windows Forms Form hosting the content in
 * an ElementHost when none does, or an emulated dialog added to an owner Grid. The emulated dialog
 * is a dimming Canvas plus a Grid with title bar, maximize button, scroll area and resize grip.
 * Closing buttons validate through IDialogWithValidation and then call Close. Close runs once,
 * undoes the OpenedModalWindows increment made by ShowDialog, hides the host, raises WindowClosed
 * and disposes the content. Windows closed any other way reach Close through
 * FindCancelButtonAndClose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Themes;
using ActiproSoftware.Windows.Themes;
using BoardClientLibrary;
using BoardBaseClasses;
using BoardUtilities.Globalization;
using BoardClientLibrary.Properties;
using Screen = System.Windows.Forms.Screen;
using BoardUtilities;

namespace BoardUILibrary
{
    /// <summary>
    /// Derives from BoardBaseControl, so FindResource, the merged dictionaries and the Background
    /// bound into the emulated frame all belong to this control.
    /// </summary>
    public class BoardModalWindow : BoardBaseControl
    {
        #region Private and protected variables

        /// <summary>
        /// Backing value of WindowState. Minimized is never stored, so it holds Normal (the enum
        /// default) or Maximized.
        /// </summary>
        private WindowState _windowState;
        /// <summary>
        /// Read from the content's IBoardBaseWindow.IsOfficeAddIn. When true the dialog is never
        /// emulated and the content gets the DarkTeal theme.
        /// </summary>
        private readonly bool _isOfficeAddIn;
        private RibbonWindow _window;
        /// <summary>
        /// Set to true by the first Close and never reset. Every closing path checks it, so the
        /// close work, the counter decrement and WindowClosed happen at most once.
        /// </summary>
        private bool _closingEventManaged;
        /// <summary>
        /// The Windows Forms host, created by ShowDialog only when no WPF Application exists. Close
        /// hides and closes it, and Dispose disposes it.
        /// </summary>
        private System.Windows.Forms.Form m_frm;
        /// <summary>
        /// The buttons whose Click closes the dialog. DetachEvents sets it to null, which is how a
        /// later DetachEvents call knows the buttons are already unhooked.
        /// </summary>
        private Button[] m_closingButtons;
        /// <summary>
        /// The Grid that hosts an emulated dialog. It is assigned only when the constructor chooses
        /// emulation, so it is null for real windows and gates the SizeChanged hook.
        /// </summary>
        private readonly Grid owner;
        private Canvas background;
        private Grid dialog;
        private Thumb grip;
        private Thumb toolbarThumb;
        private Label toolbarLabel;
        private TransparentImageButton maximizeButton;
        /// <summary>
        /// Children of owner that were already disabled when the emulated dialog opened, so
        /// HideDialog leaves them disabled instead of enabling everything.
        /// </summary>
        private readonly List<UIElement> previouslyDisabled = new List<UIElement>();
        /// <summary>
        /// Another dialog's visible ModalBackground cover that ShowDialog collapsed, kept so
        /// HideDialog can show it again. Only one cover is remembered.
        /// </summary>
        private FrameworkElement backgroundPreviouslyVisible = null;
        private ElementHost m_host = null;

        /// <summary>
        /// Opacity of the cover laid over the owner Grid's other children. At 0.4 they show through
        /// dimmed.
        /// </summary>
        private const double COVER_OPACITY = 0.4;
        /// <summary>
        /// Height of the bottom row holding the resize grip, and also the grip's width and height.
        /// </summary>
        private const double resizeGripHeight = 14;
        private const string maximizeButtonImage = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/maximize.png";
        private const string maximizeButtonImageOver = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/maximize_over.png";
        private const string maximizeButtonImageDown = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/maximize_down.png";
        private const string maximizeButtonImageDisabled = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/maximize_disabled.png";
        private const string restoreButtonImage = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/restore.png";
        private const string restoreButtonImageOver = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/restore_over.png";
        private const string restoreButtonImageDown = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/restore_down.png";
        private const string restoreButtonImageDisabled = "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/restore_disabled.png";
        private FrameworkElement _dialogContent;

        /// <summary>
        /// Stays true unless Close is called with userAction false. Once it is false,
        /// _window_Closing lets a close through.
        /// </summary>
        private bool _isClosingDueToAUserAction = true;

        #endregion

        #region Delegates and events

        /// <summary>
        /// Backing delegate for WindowClosed. Close raises it and Dispose clears it.
        /// </summary>
        private DialogClosing _windowClosing;
        public event DialogClosing WindowClosed
        {
            add
            {
                DialogClosing closing;
                DialogClosing original;

                // Lock-free update: the handler is combined with the delegate that was read, and
                // the loop retries if another thread replaced the delegate before CompareExchange
                // could swap the new one in.
                do
                {
                    original = _windowClosing;
                    closing = original + value;
                }
                while (Interlocked.CompareExchange(ref _windowClosing, closing, original) != original);
            }
            remove
            {
                DialogClosing closing;
                DialogClosing original;

                // Same compare-and-swap retry as add, removing the handler instead.
                do
                {
                    original = _windowClosing;
                    closing = original - value;
                }
                while (Interlocked.CompareExchange(ref _windowClosing, closing, original) != original);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [emulated dialog].
        /// </summary>
        /// <value>
        ///   <c>true</c> if usage of the emulated dialog is forced; otherwise, <c>false</c>.
        /// </value>
        public bool EmulatedDialog { get; set; }
        /// <summary>
        /// Gets or sets the state of the window.
        /// </summary>
        /// <value>The state of the window.</value>
        public WindowState WindowState
        {
            get
            {
                return _windowState;
            }
            set
            {
                // Minimized is dropped silently and the previous state is kept. Any other value
                // relayouts an emulated dialog at once through UpdateWindowState, while real
                // windows ignore it.
                if (value != WindowState.Minimized)
                {
                    _windowState = value;
                    UpdateWindowState();
                }
            }
        }
        /// <summary>
        /// Gets the dialog content.
        /// </summary>
        /// <value>The dialog content.</value>
        public FrameworkElement DialogContent
        {
            get { return _dialogContent; }
        }
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            // Never returns null, so the label and the RibbonWindow DocumentName always get a
            // string.
            get { return _title ?? string.Empty; }
            set
            {
                _title = value;
                // The label exists only after the constructor built an emulated frame. Otherwise
                // the title is only used when ShowDialog sets DocumentName.
                if (toolbarLabel != null)
                {
                    toolbarLabel.Content = _title;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hide application name].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [hide application name]; otherwise, <c>false</c>.
        /// </value>
        public bool HideApplicationName { get; set; }

        private string _title;

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardModalWindow"/> class.
        /// </summary>
        /// <param name="Owner">The owner's Grid (on this Grid all the dialogs will appear).</param>
        /// <param name="dialogContent">Content of the dialog.</param>
        /// <param name="closingButtons">The closing buttons (at least one is required).</param>
        /// <exception cref="System.ArgumentException"><see cref="Localize">(debug) closingButtons is not allowed to be null</see></exception>
        public BoardModalWindow(Grid Owner, FrameworkElement dialogContent, Button[] closingButtons)
        {
            // The styles are merged first because CreateBackground and CreateDialogContainer later
            // resolve styles and brushes with FindResource on this control.
            Resources.MergedDictionaries.Add(
                (ResourceDictionary)Application.LoadComponent(new Uri("/BoardClientLibrary;component/BoardModalWindow/BoardModalWindowStyles.xaml", UriKind.Relative))
            );

            // The theme dictionary is optional: a failure to load it is swallowed and construction
            // goes on.
            try
            {
                Resources.MergedDictionaries.Add(
                    (ResourceDictionary)Application.LoadComponent(new Uri("/BoardUILibrary;component/BoardStyles/Theme/Theme.xaml", UriKind.Relative))
                );
            }
            catch { }

            BoardClientUtils.CheckThemeResources(dialogContent);


            _dialogContent = dialogContent;

            // Checked before any button handler is attached, so a null or empty array throws
            // before the buttons are touched.
            if (closingButtons == null || closingButtons.Length == 0)
                throw new ArgumentException(Localize.Me("(debug) Please provide at least one closing button to the dialog (or the user cannot close it)"));

            m_closingButtons = closingButtons;

            // Each closing button gets both handlers. PreviewMouseDown validates mouse presses,
            // and Click validates keyboard presses and then closes.
            foreach (var button in m_closingButtons)
            {
                button.Click += ClosingButton_Click;
                button.PreviewMouseDown += ClosingButton_PreviewMouseDown;
            }


            if (dialogContent is IBoardBaseWindow)
                _isOfficeAddIn = ((IBoardBaseWindow)dialogContent).IsOfficeAddIn;


            if (_isOfficeAddIn)
                ThemeManager.SetTheme(dialogContent, CommonThemeName.DarkTeal.ToString());

            // Emulation needs an owner Grid and is never used for add-in content. Traced outcome:
            // web or partial trust emulates when possible and otherwise throws. Elsewhere, a
            // UseEmulatedModalDialog setting of true emulates when possible and otherwise uses a
            // real window. A setting of false always gives a real window: useEmulatedDialog then
            // stays true only when canEmulate is false, and the inner else maps that case to a
            // real window.
            bool canEmulate = true;

            if (Owner == null || _isOfficeAddIn)
                canEmulate = false;


            bool webXbap = false;

            if (BoardContext.Current.IsWebEnvironment || !PermissionChecker.IsFullTrust)
                webXbap = true;


            bool useEmulatedDialog = true;

            if (!Settings.Default.UseEmulatedModalDialog)
            {
                if (canEmulate)
                    useEmulatedDialog = false;
            }


            if (webXbap)
            {
                if (canEmulate)
                {
                    // EmulatedDialog and owner must be set before the two Create calls. Both calls
                    // return early unless EmulatedDialog is true, and the container binds its
                    // maximum size to owner.
                    EmulatedDialog = true;
                    owner = Owner;

                    CreateBackground();
                    CreateDialogContainer();
                }
                else
                {
                    throw new Exception(Localize.Me("Permission settings in use (XBAP or partial trust) require emulated modal dialog windows, but the environment does not support it (either this is the Office plug-in or the current main window/page is not based on a grid)"));
                }
            }
            else if (useEmulatedDialog)
            {
                if (canEmulate)
                {
                    EmulatedDialog = true;
                    owner = Owner;

                    CreateBackground();
                    CreateDialogContainer();
                }
                else
                {
                    EmulatedDialog = false;
                }
            }
            else
            {
                EmulatedDialog = false;
            }


        }


        /// <summary>
        /// Initializes a new instance of the <see cref="BoardModalWindow"/> class.
        /// This constructor uses as the owner grid the one returned by the method BoardUtilities.<see cref="Utils.GetMainGrid"/>
        /// </summary>
        /// <param name="dialogContent">Content of the dialog.</param>
        /// <param name="closingButtons">The closing buttons (at least one is required).</param>
        public BoardModalWindow(FrameworkElement dialogContent, Button[] closingButtons)
            : this(Utils.GetMainGrid(), dialogContent, closingButtons)
        { }



        /// <summary>
        /// Releases all resources used by this <see cref="BoardModalWindow"/>.
        /// You should unload all open dialogs before closing the application, since they are not closed by default.
        /// </summary>
        public override void Dispose()
        {
            // Dispose does not call Close. An open emulated dialog stays in the owner Grid, and
            // the OpenedModalWindows counter is not decremented.
            if (_window != null)
            {
                _window.Closing -= _canCloseWindow_Closing;
            }
            if (DialogContent is IDisposable)
            {
                ((IDisposable)DialogContent).Dispose();
            }

            DetachEvents();
            _dialogContent = null;
            // With the delegate dropped, no WindowClosed subscriber is called after disposal.
            _windowClosing = null;

            if (m_frm != null)
            {
                m_frm.Dispose();
                m_frm = null;
            }

            if (m_host != null)
            {
                m_host.Dispose();
                m_host = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Can be called more than once: removing FormClosed again is harmless, and the button loop
        /// runs only while m_closingButtons is non-null.
        /// </summary>
        private void DetachEvents()
        {
            if (m_frm != null)
            {
                m_frm.FormClosed -= Frm_FormClosed;
            }

            if (m_closingButtons == null)
                return;

            foreach (var button in m_closingButtons)
            {
                button.Click -= ClosingButton_Click;
                button.PreviewMouseDown -= ClosingButton_PreviewMouseDown;
            }
            m_closingButtons = null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shortcut overloads. A width or height of 0 means size to content, and left and top of 0
        /// mean centered. canResize defaults to false without a size and to true with one, and
        /// forceMinSize and canClose default to true.
        /// </summary>
        public void ShowDialog()
        {
            ShowDialog(0, 0, 0, 0, false, true, true);
        }

        public void ShowDialog(bool canResize)
        {
            ShowDialog(0, 0, 0, 0, canResize, true, true);
        }

        public void ShowDialog(double width, double height)
        {
            ShowDialog(width, height, 0, 0, true, true, true);
        }

        public void ShowDialog(double width, double height, bool canResize)
        {
            ShowDialog(width, height, 0, 0, canResize, true, true);
        }

        public void ShowDialog(double width, double height, bool canResize, bool forceMinSize)
        {
            ShowDialog(width, height, 0, 0, canResize, forceMinSize, true);
        }

        /// <summary>
        /// Blocks until the dialog closes for both real-window hosts, but returns at once for an
        /// emulated dialog, which closes later through Close. The counter increment here is undone
        /// only by Close.
        /// </summary>
        public void ShowDialog(double width, double height, double left, double top, bool canResize, bool forceMinSize, bool canClose)
        {
            BoardContext.Current.OpenedModalWindows++;

            if (!EmulatedDialog)
            {
                // Otherwise we're in an Office AddIn: we still have to use a standard modal Window.

                if (System.Windows.Application.Current != null)
                {
                    // RibbonWindow path, used whenever a WPF Application exists. The window is
                    // created on each call and cleared by Close.
                    _window = new RibbonWindow();
                    _window.CommandBindings.Add(new CommandBinding(WorkspaceCommands.TicketSnapshot,
                            TicketSnapshotExecute));

                    // correct flickering due to Framework 4.5.2 icon setting (even though disabled)
                    _window.IsGlassEnabled = false;

                    // 2010 10 01: special color for modal dialogs
                    _window.Background = FindResource(RibbonCommonDictionary.ScreenTipBackgroundBrushKey) as Brush;

                    // Starts from the main window, then the loop makes the last active window in
                    // the collection the owner, so a dialog opened from another dialog is owned by
                    // it.
                    _window.Owner = Application.Current.MainWindow;
                    foreach (Window win in System.Windows.Application.Current.Windows)
                    {
                        if (win.IsActive)
                        {
                            _window.Owner = win;
                        }
                    }


                    _window.Content = DialogContent;


                    // With canClose false, a title-bar close is cancelled by _window_Closing.
                    // Otherwise _canCloseWindow_Closing first asks content that implements
                    // IDialogWithIsClosingValidation.
                    if (!canClose)
                    {
                        _window.Closing += _window_Closing;
                    }
                    else
                    {
                        _window.Closing += new CancelEventHandler(_canCloseWindow_Closing);
                    }


                    // Closed covers a close that did not come from Close, such as one from the
                    // title bar, and turns it into a cancel-button close.
                    _window.Closed += Window_Closed;

                    if (HideApplicationName)
                        _window.ApplicationName = String.Empty;
                    else
                        _window.ApplicationName = "Board";

                    _window.DocumentName = Title;

                    // if the window is opened outside the screen, force a default width/height position in the standard Desktop
                    if (SystemParameters.VirtualScreenHeight < (top + height) || SystemParameters.VirtualScreenWidth < (left + width))
                    {
                        // Example: top 900 and height 400 on a virtual screen 1080 high give 1300,
                        // which is more than 1080, so the window opens centered at 800 by 400. The
                        // zero defaults never trigger this.
                        top = 0;
                        left = 0;

                        width = 800;
                        height = 400;
                    }

                    // Centered only when both coordinates are 0. With one of them set, startup is
                    // Manual, and only a positive coordinate is applied further down; negative
                    // values are never applied.
                    _window.WindowStartupLocation = top == 0 && left == 0 ? WindowStartupLocation.CenterScreen : WindowStartupLocation.Manual;


                    // LayoutTransform Correction
                    _window.Width += 1.0;
                    _window.UpdateLayout();
                    _window.Width -= 1.0;

                    if (canResize)
                    {
                        _window.ResizeMode = ResizeMode.CanResize;
                    }
                    else
                    {
                        _window.ResizeMode = ResizeMode.NoResize;
                    }

                    // Only resizable dialogs get a taskbar button.
                    _window.ShowInTaskbar = _window.ResizeMode != ResizeMode.NoResize;

                    // Both sizes must be positive for a fixed size; a single 0 falls back to
                    // sizing to the content. With forceMinSize, the given size is also the
                    // smallest size the user can shrink the window to.
                    if (width > 0 && height > 0)
                    {
                        _window.SizeToContent = SizeToContent.Manual;
                        _window.Width = width;
                        _window.Height = height;

                        if (forceMinSize)
                        {
                            _window.MinWidth = width;
                            _window.MinHeight = height;
                        }
                    }
                    else
                    {
                        _window.SizeToContent = SizeToContent.WidthAndHeight;
                    }

                    // Runs only on OS version 6.0. The handler removes itself after the first
                    // SourceInitialized.
                    if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 0)
                    {
                        //correct aero glass
                        _window.SourceInitialized += _correctAeroGlassEffect;
                    }

                    if (top > 0)
                    {
                        _window.Top = top;
                    }

                    if (left > 0)
                    {
                        _window.Left = left;
                    }

                    _window.FlowDirection = BoardContext.Current.ApplicationFlowDirection;

                    // Declared null first so the lambda can unsubscribe itself and run once. It
                    // grows the window by 5 and shrinks it back with a layout pass at each step.
                    // For example, an actual 400 by 300 becomes 405 by 305 and then 400 by 300
                    // again.
                    RoutedEventHandler loaded = null;
                    loaded = (s, e) =>
                    {
                        RibbonWindow parent = (RibbonWindow)s;
                        parent.Loaded -= loaded;
                        parent.UpdateLayout();

                        if (parent.ActualHeight > 0 && parent.ActualWidth > 0)
                        {
                            // 2015 11 27: try a smart workaround to safely change dimensions
                            parent.Width = parent.ActualWidth + 5.0;
                            parent.Height = parent.ActualHeight + 5.0;
                            parent.UpdateLayout();
                            parent.Width = parent.ActualWidth - 5.0;
                            parent.Height = parent.ActualHeight - 5.0;
                            parent.UpdateLayout();
                        }
                    };
                    _window.Loaded += loaded;

                    _window.ShowDialog();
                }
                else
                {
                    // Windows Forms path, used when there is no WPF Application. The content moves
                    // into an ElementHost, and Close later hides and closes the form.
                    m_frm = new System.Windows.Forms.Form();

                    // Once shown, the form grows by one pixel each way and is repainted. Unlike
                    // the WPF path, it is not shrunk back.
                    m_frm.Shown += (o, e) => { m_frm.Height = m_frm.Height + 1; m_frm.Width = m_frm.Width + 1; m_frm.Refresh(); };

                    m_frm.BackColor = System.Drawing.Color.White;
                    m_frm.ShowInTaskbar = false;
                    m_frm.Text = Localize.Me("Board");

                    // force the form state based on the WPF Visibility
                    if (DialogContent.Visibility != Visibility.Visible)
                        m_frm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                    else
                        m_frm.WindowState = System.Windows.Forms.FormWindowState.Normal;

                    m_frm.MaximizeBox = canResize;
                    m_frm.MinimizeBox = false;

                    // Arranging the content in a 600 by 700 rectangle gives it ActualWidth and
                    // ActualHeight before it has a host, which the size-to-content branch below
                    // reads.
                    DialogContent.Arrange(new Rect(new Point(0.0, 0.0), new Point(600.0, 700.0)));

                    // correct dialog sizes
                    Double size_factor;
                    Double dpiX;
                    using (var gfx = m_frm.CreateGraphics())
                    {
                        dpiX = gfx.DpiX;
                        // Converts WPF units to pixels. At 144 DPI the factor is 1.5, so a
                        // requested 600 by 400 becomes a 900 by 600 client area.
                        size_factor = dpiX / 96;
                    }

                    if (width > 0 && height > 0)
                    {
                        m_frm.ClientSize = new System.Drawing.Size((Int32)(width * size_factor), (Int32)(height * size_factor));
                    }
                    else
                    {
                        // Without a requested size, the arranged content size is used. If its
                        // height is 0 or NaN, the form keeps its default client size.
                        if (DialogContent.ActualHeight != 0.0 && !Double.IsNaN(DialogContent.ActualHeight))
                            m_frm.ClientSize = new System.Drawing.Size((Int32)(DialogContent.ActualWidth * size_factor), (Int32)(DialogContent.ActualHeight * size_factor));
                    }

                    // AutoSize lets the form grow to fit its hosted control after the client size
                    // above is set.
                    m_frm.AutoSize = true;

                    m_host = new ElementHost();
                    m_host.Child = DialogContent;
                    m_host.Dock = System.Windows.Forms.DockStyle.Fill;

                    m_frm.Controls.Add(m_host);
                    m_frm.FormClosed += Frm_FormClosed;

                    // A non-zero left or top places the form at that desktop point. This path has
                    // no off-screen check.
                    if (top != 0 || left != 0)
                    {
                        m_frm.DesktopLocation = new System.Drawing.Point((Int32)left, (Int32)top);
                    }

                    // Blocks until the form closes. A close from the title bar reaches Close
                    // through Frm_FormClosed.
                    m_frm.ShowDialog();
                }
            }
            else
            {
                // Emulated Modal Window mode
                foreach (FrameworkElement child in owner.Children)
                {
                    // Only the first visible ModalBackground, left by another emulated dialog
                    // already open in this Grid, is collapsed and remembered, so a single dimming
                    // layer shows at a time.
                    if (child.Name.Equals("ModalBackground"))
                    {
                        if (child.Visibility == Visibility.Visible)
                        {
                            backgroundPreviouslyVisible = child;
                            child.Visibility = Visibility.Collapsed;
                            break;
                        }
                    }
                }

                // The cover and then the dialog are appended last, so they draw above the owner's
                // other children, and each one spans every row and column of the owner.
                owner.Children.Add(background);
                if (owner.RowDefinitions.Count != 0)
                    Grid.SetRowSpan(background, owner.RowDefinitions.Count);
                if (owner.ColumnDefinitions.Count != 0)
                    Grid.SetColumnSpan(background, owner.ColumnDefinitions.Count);

                owner.Children.Add(dialog);
                if (owner.RowDefinitions.Count != 0)
                    Grid.SetRowSpan(dialog, owner.RowDefinitions.Count);
                if (owner.ColumnDefinitions.Count != 0)
                    Grid.SetColumnSpan(dialog, owner.ColumnDefinitions.Count);

                // Disables every child except the dialog, including the new cover, and records
                // those that were already disabled. Nested example: a second dialog over a first
                // finds the first's cover already disabled and records it. Closing the second
                // re-enables the first's dialog but leaves that cover disabled.
                previouslyDisabled.Clear();

                foreach (UIElement el in owner.Children)
                {
                    if (el != dialog)
                    {
                        if (!el.IsEnabled)
                            previouslyDisabled.Add(el);
                        // A failure to disable a child is ignored and does not stop the loop.
                        try
                        {
                            el.IsEnabled = false;
                        }
                        catch
                        {
                        }
                    }
                }

                // Layout runs before UpdateWindowState, so the centering margin uses the dialog's
                // measured DesiredSize.
                dialog.UpdateLayout();
                UpdateWindowState();
            }

            // add size changed events
            if (owner != null)
            {
                // owner is non-null only for emulated dialogs, so only they follow owner resizes.
                // HideDialog removes this handler.
                owner.SizeChanged += Owner_SizeChanged;
            }
        }

        /// <summary>
        /// Forwards the TicketSnapshot command from the modal RibbonWindow by executing it with the
        /// context's main window as the target.
        /// </summary>
        private void TicketSnapshotExecute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            WorkspaceCommands.TicketSnapshot.Execute(null, BoardContext.Current.MainWindow);
        }

        void _window_Closing(object sender, CancelEventArgs e)
        {
            // only the window's own close is refused: Close (from a closing button or the code) goes through
            if (!_isClosingDueToAUserAction || _closingEventManaged)
            {
                // Once a close is allowed, the handler removes itself, so it no longer runs for
                // this window.
                _window.Closing -= _window_Closing;
            }
            else
            {
                e.Cancel = true;
            }
        }

        void _canCloseWindow_Closing(object sender, CancelEventArgs e)
        {
            // a close started by Close has been validated by its closing button (or comes from the code)
            if (!_closingEventManaged && _dialogContent is IDialogWithIsClosingValidation)
            {
                // A valid answer detaches the handler and lets the window close, after which
                // Window_Closed runs the cancel-button close. An invalid answer cancels. Content
                // without the interface is never asked, and the window closes.
                if (((IDialogWithIsClosingValidation)_dialogContent).IsClosingDialogValid(sender, this))
                {
                    _window.Closing -= _canCloseWindow_Closing;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        private void _correctAeroGlassEffect(object sender, EventArgs e)
        {
            // Removes itself so the correction runs once, when the window's handle exists.
            _window.SourceInitialized -= _correctAeroGlassEffect;

            BoardUtilities.GlassHelper.ExtendGlassFrame(_window, new Thickness(0));
            BoardUtilities.GlassHelper.FixRibbonWindow(_window);
        }

        private void FindCancelButtonAndClose()
        {
            // Turns a close that bypassed Close into one; nothing happens if Close already ran.
            // Otherwise the first IsCancel button is passed to Close and its Click is raised
            // afterwards. By then this class's own handlers are detached, so only the caller's
            // Click handlers run. With no cancel button, a new Button that is not one of the
            // closing buttons is passed.
            if (_closingEventManaged)
                return;

            foreach (var b in m_closingButtons)
            {
                if (b.IsCancel)
                {
                    Close(b);
                    b.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, b));
                    return;
                }
            }
            Close(new Button());
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Detached first so this handler cannot run twice for the same window.
            _window.Closed -= Window_Closed;

            FindCancelButtonAndClose();
        }

        private void Frm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            FindCancelButtonAndClose();
        }

        /// <summary>
        /// Undoes the emulated ShowDialog: it restores the cover that ShowDialog collapsed, removes
        /// its own cover and dialog, and re-enables the children not recorded in
        /// previouslyDisabled. The SizeChanged unhook happens in every mode, before the early
        /// return.
        /// </summary>
        private void HideDialog()
        {
            if (owner != null)
                owner.SizeChanged -= Owner_SizeChanged;

            if (!EmulatedDialog)
                return;

            foreach (FrameworkElement child in owner.Children)
            {
                if (child.Name.Equals("ModalBackground"))
                {
                    if (backgroundPreviouslyVisible == child)
                    {
                        child.Visibility = Visibility.Visible;
                        backgroundPreviouslyVisible = null;
                        break;
                    }
                }
            }

            owner.Children.Remove(background);
            // With the cover cleared, a second emulated ShowDialog on this instance has no cover
            // to add, so an instance is shown once.
            background = null;

            owner.Children.Remove(dialog);

            // Runs after the removals, so only the remaining children are re-enabled.
            foreach (UIElement el in owner.Children)
            {
                if (!previouslyDisabled.Contains(el))
                {
                    el.IsEnabled = true;
                }
            }

            previouslyDisabled.Clear();
        }


        /// <summary>
        /// For mouse presses on a closing button, the window's close validation is dropped from
        /// this point on. If the dialog is invalid, the press is marked handled to stop it, and the
        /// dialog stays open.
        /// </summary>
        private void ClosingButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_window != null)
            {
                _window.Closing -= _canCloseWindow_Closing;
            }

            if (_dialogContent is IDialogWithValidation)
            {
                if (!((IDialogWithValidation)_dialogContent).IsDialogValid((Button)sender, this))
                {
                    e.Handled = true;
                }
            }
        }


        private void ClosingButton_Click(object sender, RoutedEventArgs e)
        {
            // a button pressed with the keyboard (Enter, Esc, Space) had no PreviewMouseDown to validate the dialog
            if (!_closingEventManaged && InputManager.Current.MostRecentInputDevice is KeyboardDevice && _dialogContent is IDialogWithValidation
                && !((IDialogWithValidation)_dialogContent).IsDialogValid((Button)sender, this))
            {
                return;
            }

            // Mouse clicks that get here already passed the PreviewMouseDown check.
            Close(sender);
        }

        /// <summary>
        /// Closes this window, with the specified user action indication.
        /// </summary>
        /// <param name="sender">The source of the user action.</param>
        public void Close(object sender)
        {
            // Treated as a user close; _isClosingDueToAUserAction is left as it is.
            Close(sender, true);
        }

        /// <summary>
        /// Closes the specified source of the user action.
        /// </summary>
        /// <param name="sender">The source of the user action.</param>
        /// <param name="userAction">True if the action is issued by a user, false if it's programmatic.</param>
        public void Close(object sender, bool userAction)
        {
            // Only false is recorded: once a close is programmatic, the flag never goes back to
            // true.
            if (!userAction)
                _isClosingDueToAUserAction = false;

            if (_closingEventManaged)
                return;

            // Set before the host is closed, so the Closing and Closed handlers raised by that
            // close see it and let the close through without starting another.
            _closingEventManaged = true;
            BoardContext.Current.OpenedModalWindows--;

            // Precondition: ShowDialog must have created a host. For a real window without a WPF
            // Application, this branch relies on m_frm.
            if (_window != null || EmulatedDialog)
            {
                if (EmulatedDialog)
                    HideDialog();
                else
                    _window.Close();

                _window = null;
            }
            else
            {
                m_frm.Visible = false;
                m_frm.Close();
            }

            // clean dialog...
            {

                // Subscribers get null as both sender and button only when Close received null.
                // Any other sender must be a Button, or the cast throws.
                if (_windowClosing != null)
                {
                    if (sender == null)
                    {
                        _windowClosing(null, new DialogCloseEventArgs(null, DialogContent));
                    }
                    else
                    {
                        _windowClosing(this, new DialogCloseEventArgs((Button)sender, DialogContent));
                    }
                }

                // The content is disposed after WindowClosed, so subscribers can still read it
                // from the event arguments.
                if (DialogContent is IDisposable)
                {
                    ((IDisposable)DialogContent).Dispose();
                }

                // Unhooking the buttons last also sets m_closingButtons to null.
                DetachEvents();
            }
        }

        #endregion




        #region Private Methods

        private void CreateBackground()
        {
            // Builds the cover only; ShowDialog adds it to the owner. Keys reaching it are
            // swallowed by the PreviewKeyDown handler. The name ModalBackground lets later dialogs
            // in the same Grid find it and hide it.
            if (!EmulatedDialog)
                return;

            background = new Canvas();
            background.Margin = new Thickness(0);
            background.HorizontalAlignment = HorizontalAlignment.Stretch;
            background.VerticalAlignment = VerticalAlignment.Stretch;
            background.PreviewKeyDown += delegate(object sender, KeyEventArgs e) { e.Handled = true; };
            background.Name = "ModalBackground";

            background.Background = FindResource(RibbonCommonDictionary.ScreenTipBackgroundBrushKey) as Brush;
            background.Opacity = COVER_OPACITY;
        }

        private void CreateDialogContainer()
        {
            // Builds the emulated frame as a three-row Grid: a 23-unit title bar, the content row
            // and a grip row of resizeGripHeight. Its minimum is 23 + 14 = 37 units both ways.
            if (!EmulatedDialog)
                return;

            dialog = new Grid();

            RowDefinition r1 = new RowDefinition();
            r1.Height = new GridLength(23, GridUnitType.Pixel);

            RowDefinition r2 = new RowDefinition();
            r2.Height = new GridLength(1, GridUnitType.Star);

            RowDefinition r3 = new RowDefinition();
            r3.Height = new GridLength(resizeGripHeight, GridUnitType.Pixel);

            dialog.RowDefinitions.Add(r1);
            dialog.RowDefinitions.Add(r2);
            dialog.RowDefinitions.Add(r3);

            dialog.Background = Brushes.Transparent;

            dialog.VerticalAlignment = VerticalAlignment.Top;
            dialog.HorizontalAlignment = HorizontalAlignment.Left;

            dialog.MinHeight = r1.Height.Value + r3.Height.Value;

            dialog.MinWidth = dialog.MinHeight;

            // Toolbar

            toolbarThumb = new Thumb();
            // The nearly invisible thumb is added after the label, so it lies above it, catching
            // drags and double-clicks while the title still shows through.
            toolbarThumb.Style = FindResource("ToolbarThumb") as Style;
            toolbarThumb.VerticalAlignment = VerticalAlignment.Stretch;
            toolbarThumb.HorizontalAlignment = HorizontalAlignment.Stretch;

            toolbarThumb.Background = Brushes.White;
            toolbarThumb.Opacity = 0.001;
            toolbarThumb.MouseDoubleClick += ToolbarThumb_MouseDoubleClick;

            toolbarLabel = new Label();
            toolbarLabel.Padding = new Thickness(4, 0, 0, 0);
            toolbarLabel.Content = Title;
            toolbarLabel.Foreground = FindResource(RibbonCommonDictionary.RibbonControlLabelForegroundBrushKey) as Brush;
            toolbarLabel.Background = FindResource(RibbonCommonDictionary.ScreenTipBackgroundBrushKey) as Brush;
            toolbarLabel.BorderBrush = FindResource(RibbonCommonDictionary.ScreenTipBorderBrushKey) as Brush;
            toolbarLabel.BorderThickness = new Thickness(1.0, 1.0, 1.0, 1.0);
            toolbarLabel.VerticalAlignment = VerticalAlignment.Stretch;
            toolbarLabel.HorizontalAlignment = HorizontalAlignment.Stretch;
            toolbarLabel.VerticalContentAlignment = VerticalAlignment.Center;

            // The maximize button is added after the thumb, so it sits above it and gets its own
            // clicks. Its images are set by UpdateWindowState.
            maximizeButton = new TransparentImageButton();
            maximizeButton.Click += Maximize_Click;
            maximizeButton.HorizontalAlignment = HorizontalAlignment.Right;
            maximizeButton.VerticalAlignment = VerticalAlignment.Center;
            maximizeButton.Margin = new Thickness(0, 0, 2, 0);

            dialog.Children.Add(toolbarLabel);
            Grid.SetRow(toolbarLabel, 0);
            Grid.SetRowSpan(toolbarLabel, 1);

            dialog.Children.Add(toolbarThumb);
            Grid.SetRow(toolbarThumb, 0);
            Grid.SetRowSpan(toolbarThumb, 1);

            dialog.Children.Add(maximizeButton);
            Grid.SetRow(maximizeButton, 0);
            Grid.SetRowSpan(maximizeButton, 1);

            // Background

            Border backgroundBorder = new Border();
            backgroundBorder.BorderThickness = new Thickness(1.0, 0.0, 1.0, 1.0);
            backgroundBorder.CornerRadius = new CornerRadius(0.0, 0.0, 3.0, 3.0);
            backgroundBorder.BorderBrush = FindResource(RibbonCommonDictionary.ScreenTipBorderBrushKey) as Brush;

            // The frame's background follows this control's Background through the binding. The
            // border spans the content and grip rows.
            Binding backgroundBinding = new Binding();
            backgroundBinding.Source = this;
            backgroundBinding.Path = new System.Windows.PropertyPath(Control.BackgroundProperty);
            backgroundBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            backgroundBorder.SetBinding(Border.BackgroundProperty, backgroundBinding);

            backgroundBorder.Margin = new Thickness(0);

            backgroundBorder.SnapsToDevicePixels = true;

            dialog.Children.Add(backgroundBorder);
            Grid.SetRow(backgroundBorder, 1);
            Grid.SetRowSpan(backgroundBorder, 2);

            // Content

            ScrollViewer scrollViewer = new ScrollViewer();
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;

            // 2010 05 31: scrollbars in modal dialogs should not happen; if there is a scrollbar there is something wrong, but this condition happens sometimes, but at least this way there's no cut off on the right so it's not too annoying.

            scrollViewer.Margin = new Thickness(4, 0, 4, 0);

            dialog.Children.Add(scrollViewer);
            Grid.SetRow(scrollViewer, 1);
            Grid.SetRowSpan(scrollViewer, 1);

            // Null content leaves the scroll area empty.
            if (DialogContent != null)
                scrollViewer.Content = DialogContent;

            // Resize grip

            grip = new Thumb();
            grip.Style = FindResource("ModalWindowResizeGrip") as Style;
            grip.Background = null;
            grip.VerticalAlignment = VerticalAlignment.Bottom;
            grip.HorizontalAlignment = HorizontalAlignment.Right;
            grip.Cursor = Cursors.SizeNWSE;
            grip.Width = resizeGripHeight;
            grip.Height = resizeGripHeight;

            dialog.Children.Add(grip);
            Grid.SetRow(grip, 2);
            Grid.SetRowSpan(grip, 1);

            // Bindings

            Binding maxWidthBinding = new Binding();
            // MaxWidth and MaxHeight track the owner's actual size, so neither the grip nor the
            // content can make the dialog larger than the owner.
            maxWidthBinding.Source = owner;
            maxWidthBinding.Path = new System.Windows.PropertyPath(Grid.ActualWidthProperty);
            maxWidthBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            dialog.SetBinding(Grid.MaxWidthProperty, maxWidthBinding);

            Binding maxHeightBinding = new Binding();
            maxHeightBinding.Source = owner;
            maxHeightBinding.Path = new System.Windows.PropertyPath(Grid.ActualHeightProperty);
            maxHeightBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            dialog.SetBinding(Grid.MaxHeightProperty, maxHeightBinding);
        }

        private void UpdateWindowState()
        {
            if (!EmulatedDialog)
                return;

            // Maximized fills the owner: explicit size cleared, zero margin, stretch alignment, no
            // dragging and the grip row collapsed to 0.
            if (WindowState == WindowState.Maximized)
            {
                maximizeButton.ImageNormal = restoreButtonImage;
                maximizeButton.ImageOver = restoreButtonImageOver;
                maximizeButton.ImageDown = restoreButtonImageDown;
                maximizeButton.ImageDisabled = restoreButtonImageDisabled;

                dialog.Width = double.NaN;
                dialog.Height = double.NaN;
                dialog.Margin = new Thickness(0);

                dialog.HorizontalAlignment = HorizontalAlignment.Stretch;
                dialog.VerticalAlignment = VerticalAlignment.Stretch;

                toolbarThumb.DragDelta -= ToolbarThumb_DragDelta;
                grip.DragDelta -= Grip_DragDelta;

                dialog.RowDefinitions[2].Height = new GridLength(0);
            }
            else
            {
                maximizeButton.ImageNormal = maximizeButtonImage;
                maximizeButton.ImageOver = maximizeButtonImageOver;
                maximizeButton.ImageDown = maximizeButtonImageDown;
                maximizeButton.ImageDisabled = maximizeButtonImageDisabled;

                // Normal centres the dialog with a top-left margin taken from its measured size.
                // An owner 1000 wide and a dialog desiring 600 give a left margin of 200; a dialog
                // wider than the owner gets 0. Width and Height stay NaN after a maximize, so a
                // size set by the grip is not restored.
                dialog.VerticalAlignment = VerticalAlignment.Top;
                dialog.HorizontalAlignment = HorizontalAlignment.Left;
                dialog.Margin = new Thickness(Math.Max((owner.ActualWidth - dialog.DesiredSize.Width) / 2, 0),
                    Math.Max((owner.ActualHeight - dialog.DesiredSize.Height) / 2, 0), 0, 0);
                dialog.UpdateLayout();

                // the state can be set to Normal again: the handlers are attached once
                toolbarThumb.DragDelta -= ToolbarThumb_DragDelta;
                toolbarThumb.DragDelta += ToolbarThumb_DragDelta;

                dialog.RowDefinitions[2].Height = new GridLength(resizeGripHeight);

                grip.DragDelta -= Grip_DragDelta;
                grip.DragDelta += Grip_DragDelta;
            }
        }

        private void UpdateWindowSize()
        {
            if (!EmulatedDialog)
                return;

            if (WindowState == WindowState.Maximized)
            {
                dialog.Margin = new Thickness(0);
            }
            else
            {
                // On an owner resize, a normal dialog is pulled back inside by shrinking its
                // margin by the overflow, never below 0. Example: content 500 wide plus 10, at
                // left margin 600, in an owner now 1000 wide overflows by 110, so the left margin
                // becomes 490. Vertically, the title bar height is added instead of 10.
                double top = dialog.Margin.Top;
                double left = dialog.Margin.Left;

                double diffX = (DialogContent.ActualWidth + 10) +
                    dialog.Margin.Left - owner.ActualWidth;
                if (diffX > 0)
                {
                    left = Math.Max(0, dialog.Margin.Left - diffX);
                }

                double diffY = (DialogContent.ActualHeight + toolbarThumb.ActualHeight) +
                    dialog.Margin.Top - owner.ActualHeight;
                if (diffY > 0)
                {
                    top = Math.Max(0, dialog.Margin.Top - diffY);
                }

                dialog.Margin = new Thickness(left, top, dialog.Margin.Right, dialog.Margin.Bottom);
            }
        }

        private void Owner_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            UpdateWindowSize();
        }

        /// <summary>
        /// A double-click on the title bar toggles the state, just like the maximize button.
        /// </summary>
        private void ToolbarThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MaximizeRestore();
        }

        private void Maximize_Click(object sender, RoutedEventArgs e)
        {
            MaximizeRestore();
        }

        /// <summary>
        /// Goes through the WindowState setter, which relayouts the dialog.
        /// </summary>
        private void MaximizeRestore()
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
            }
            else
            {
                WindowState = WindowState.Maximized;
            }
        }

        private void Grip_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Grows by the drag offset from the current actual size, never below 0. The minimum of
            // 37 and the owner-bound maximums still limit the result.
            dialog.Width = Math.Max(0, dialog.ActualWidth + e.HorizontalChange);
            dialog.Height = Math.Max(0, dialog.ActualHeight + e.VerticalChange);
        }

        private void ToolbarThumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Moves by the drag offset, clamped so the margin stays between 0 and the owner's size
            // minus the title bar height. For example, an owner 1000 wide and a bar 23 high allow
            // a left margin of at most 977. Right and bottom margins are reset to 0.
            double left = Math.Min(Math.Max(e.HorizontalChange + dialog.Margin.Left, 0),
                owner.ActualWidth - toolbarThumb.ActualHeight);
            double top = Math.Min(Math.Max(e.VerticalChange + dialog.Margin.Top, 0),
                owner.ActualHeight - toolbarThumb.ActualHeight);
            dialog.Margin = new Thickness(left, top, 0, 0);
        }

        #endregion
    }
}
