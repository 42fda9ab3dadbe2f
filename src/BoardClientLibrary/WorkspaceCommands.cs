/*
 * Holds the workspace's ribbon commands as lazily created singletons and gives the built-in WPF
 * application and editing commands their ribbon text and icons. Each public static property checks
 * its private static backing field, builds a RibbonCommand on the first read and stores it, then
 * returns that same instance on every later read, so all callers share one command object. The
 * stored command gets a name, the Ribbon type as owner, usually a label passed through
 * Localize.Me, and up to two image paths and a screen tip. Some getters also attach keyboard
 * gestures while creating the command, so a shortcut exists only after its property has been read
 * once. Most image paths are IconsBaseDir plus a size folder and file name.
 * RegisterUIProvidersForNonRibbonCommands, which also calls RegisterUIProviderForEditingCommands,
 * attaches labels, icons and descriptions to ApplicationCommands and EditingCommands through
 * RibbonCommandUIManager, because those commands are not created here.
 */
using System;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Input;
using BoardUtilities.Globalization;


namespace BoardClientLibrary
{
    #region Ribbon Commands class
    /// <summary>
    /// List of some common board commands
    /// </summary>
    public class WorkspaceCommands
    {
        #region Private Fields

        public static readonly string IconsBaseDir = "pack://application:,,,/" +
                                              "BoardUILibrary" +
                                              ";component/Images/WorkspaceIcons/";

        /// <summary>
        /// Backing fields for the lazily created commands. Each starts null and is assigned by its
        /// property getter on first read; from then on the getter returns the stored instance.
        /// Because they are private, outside code reaches the commands only through the properties,
        /// which is what guarantees creation before use.
        /// </summary>
        private static RibbonCommand openValet;
        /// <summary>
        /// The explicit null initializers on this field, the next two, and the two tile fields
        /// below match the default value every other field here already has, so all of the fields
        /// behave alike.
        /// </summary>
        private static RibbonCommand manageStartUpParams = null;
        private static RibbonCommand showControlSelection = null;
        private static RibbonCommand previewLayout = null;
        private static RibbonCommand containersContainer;
        private static RibbonCommand timeSelectionContainer;
        private static RibbonCommand chartsContainer;
        private static RibbonCommand allowUtilities;
        private static RibbonCommand workspaceZoom;
        private static RibbonCommand extractMetadata;
        private static RibbonCommand quickNewScreen;
        private static RibbonCommand clearImageCache;
        private static RibbonCommand clearSlidingPanelSettings;
        private static RibbonCommand speedTestServer;
        private static RibbonCommand speedTestClient;
        private static RibbonCommand speedTestNetwork;
        private static RibbonCommand screenHardCopy;
        private static RibbonCommand generatePdf;
        private static RibbonCommand generateXps;
        private static RibbonCommand generateWord;
        private static RibbonCommand generateExcel;
        private static RibbonCommand generateExcelWithFormulas;
        private static RibbonCommand generateExcelPivot;
        private static RibbonCommand generateRTF;
        private static RibbonCommand generatePPT;
        private static RibbonCommand applicationExit;
        private static RibbonCommand applicationOptions;
        private static RibbonCommand connect;
        private static RibbonCommand disconnect;
        private static RibbonCommand saveAll;
        private static RibbonCommand saveDialog;
        private static RibbonCommand upgradeCapsuleToLatestVersion;
        private static RibbonCommand newCapsule;
        private static RibbonCommand newCapsuleForMobile;
        private static RibbonCommand upgradeCapsuleToMobile;
        private static RibbonCommand switchCapsuleToStandard;
        private static RibbonCommand disableSharing;

        /// <summary>
        /// Backing fields for the tile commands; their getters further down use the three-argument
        /// constructor plus an object initializer for the screen tip.
        /// </summary>
        private static RibbonCommand defaultTileBackground = null;
        private static RibbonCommand addTileImagesToCapsule = null;


        private static RibbonCommand newCapsuleWithTheme;
        private static RibbonCommand openLocalCapsule;
        private static RibbonCommand openCapsule;
        private static RibbonCommand openScreens;
        private static RibbonCommand openMasks;
        private static RibbonCommand closeScreen;
        private static RibbonCommand closeCapsule;
        private static RibbonCommand saveCapsuleAs;
        private static RibbonCommand addScreenObject;
        private static RibbonCommand carousel;
        private static RibbonCommand blueSkin;
        private static RibbonCommand blackSkin;
        private static RibbonCommand plainSkin;
        private static RibbonCommand configureProcedures;
        private static RibbonCommand configureProceduresDB;
        private static RibbonCommand configureFederator;
        private static RibbonCommand configureBEAMPopup;
        private static RibbonCommand configureBEAM;
        private static RibbonCommand configureBEAMClustering;
        private static RibbonCommand dbadministration;
        private static RibbonCommand clearCache;
        private static RibbonCommand dumpObjects;
        private static RibbonCommand forceGC;
        private static RibbonCommand benchmark;
        private static RibbonCommand recordSession;
        private static RibbonCommand stopRecordSession;
        private static RibbonCommand playSession;
        private static RibbonCommand select;
        private static RibbonCommand goToScreen;
        private static RibbonCommand goToScreenSelf;
        private static RibbonCommand goToScreenSelfNoHistory;
        private static RibbonCommand copyScreen;
        private static RibbonCommand pasteScreen;
        private static RibbonCommand navigatePreviousScreen;
        private static RibbonCommand navigateForwardScreen;
        private static RibbonCommand navigateHomeScreen;
        private static RibbonCommand closeAllTabs;
        private static RibbonCommand showImagesCache;
        private static RibbonCommand printTemplate;
        private static RibbonCommand slidingPanelConfigurator;
        private static RibbonCommand globalizeCapsule;
        private static RibbonCommand isNotSynchronized;
        private static RibbonCommand lockAspectRatio;
        private static RibbonCommand parallelLayotExecution;
        private static RibbonCommand changeDb;
        private static RibbonCommand layoutConfigurator;
        private static RibbonCommand changeAdminDb;
        private static RibbonCommand changeLastDb;
        private static RibbonCommand screenName;
        private static RibbonCommand homeScreen;
        private static RibbonCommand setCapsuleOpenPassword;
        private static RibbonCommand setCapsuleEditPassword;
        private static RibbonCommand editHosts;
        private static RibbonCommand selectedHost;
        private static RibbonCommand themeBlue;
        private static RibbonCommand themeSilver;
        private static RibbonCommand themeBlack;
        private static RibbonCommand themeClassic;
        private static RibbonCommand themeAero;
        private static RibbonCommand themeHighContrast;
        private static RibbonCommand themeLunaHome;
        private static RibbonCommand themeLunaMetallic;
        private static RibbonCommand themeLunaNormal;
        private static RibbonCommand themeRoyale;
        private static RibbonCommand themeCustom;
        private static RibbonCommand ticketSnapshot;
        private static RibbonCommand taskManager;
        private static RibbonCommand quickTabs;
        private static RibbonCommand designMode;
        private static RibbonCommand fullScreenMode;
        private static RibbonCommand saveData;
        private static RibbonCommand undoDataEntry;
        private static RibbonCommand security;
        private static RibbonCommand configureEntities;
        private static RibbonCommand configureRelations;
        private static RibbonCommand configureCubes;
        private static RibbonCommand dataReader;
        private static RibbonCommand rules;
        private static RibbonCommand timeRange;
        private static RibbonCommand dBVerify;
        private static RibbonCommand crawlerScan;
        private static RibbonCommand log;
        private static RibbonCommand unloadDatabase;
        private static RibbonCommand unloadAllDatabases;
        private static RibbonCommand migrateCubes;
        private static RibbonCommand backup;
        private static RibbonCommand restore;
        private static RibbonCommand createDatabase;
        private static RibbonCommand sqlFederator;
        private static RibbonCommand allowFederator;
        private static RibbonCommand openControlSettings;
        private static RibbonCommand printScreen;
        private static RibbonCommand openSelectWindowForProcedures;
        private static RibbonCommand openScreenTriggers;
        private static RibbonCommand refreshScreen;
        private static RibbonCommand manualRefreshScreen;
        private static RibbonCommand changeScreenBackground;
        private static RibbonCommand screenDefaultBackground;
        private static RibbonCommand screenTemplateName;
        private static RibbonCommand changeScreenTemplate;
        private static RibbonCommand newScreenTemplate;
        private static RibbonCommand saveScreenTemplateAs;
        private static RibbonCommand goToScreenTemplate;
        private static RibbonCommand screenTemplatesManagement;
        private static RibbonCommand removeScreen;
        private static RibbonCommand removeTemplate;
        private static RibbonCommand removeTemplateFromManager;
        private static RibbonCommand changeScreenAnnotation;
        private static RibbonCommand refreshDataReadProtocols;
        private static RibbonCommand refreshDBVerify;
        private static RibbonCommand showNotification;
        private static RibbonCommand generateImage;
        private static RibbonCommand saveUndoDataEntry;
        private static RibbonCommand dataEntrySimulation;
        private static RibbonCommand refreshAllOnDataEntry;
        private static RibbonCommand reportOptions;
        private static RibbonCommand viewLicense;
        private static RibbonCommand serverStats;
        private static RibbonCommand sendMessageToClients;
        private static RibbonCommand changePassword;
        private static RibbonCommand openProcedureRunningWindow;
        private static RibbonCommand hideScreenList;
        private static RibbonCommand configureATO;
        private static RibbonCommand configureSiteMap;
        private static RibbonCommand configureCapsuleTileProperties;
        private static RibbonCommand newScreenWithParameters;
        private static RibbonCommand enableATO;
        private static RibbonCommand debugProcedure;
        private static RibbonCommand runDebugLayout;
        private static RibbonCommand renameCapsuleDB;
        private static RibbonCommand saveSlidingMenuConfigurations;
        private static RibbonCommand openBlackBoard;
        private static RibbonCommand openDefaultBlackBoard;
        private static RibbonCommand setupServerLogging;
        private static RibbonCommand denySelectOnScreen;
        private static RibbonCommand _denyLayoutConfigurationOnScreen;
        private static RibbonCommand corporateIdentityManagement;

        #endregion

        #region public static

        /// <summary>
        /// Gives the built-in WPF ApplicationCommands a ribbon label, images and screen tip through
        /// RibbonCommandUIManager, because those commands are not RibbonCommand instances created
        /// by this class. Each RibbonCommandUIProvider receives the label, a first image path, a
        /// second image path and a description, in that order; where both sizes exist, the 32
        /// folder file goes first and the 16 folder file second. It ends by calling
        /// RegisterUIProviderForEditingCommands, so one call covers both command groups.
        /// </summary>
        public static void RegisterUIProvidersForNonRibbonCommands()
        {
            #region Application

            // ApplicationCommands.New is labelled and described as creating a new screen, so the
            // generic New command stands for the screen action here; its images are the same
            // NewScreen.png files that QuickNewScreen uses.
            RibbonCommandUIManager.Register(
                ApplicationCommands.New,
                new RibbonCommandUIProvider(
                    Localize.Me("New Screen"),
                    IconsBaseDir + "32/NewScreen.png",
                    IconsBaseDir + "16/NewScreen.png",
                    Localize.Me("Creates a new screen.")
                )
            );

            // Close and Save are described in terms of the active tab; closing a screen or the
            // whole capsule goes through the separate CloseScreen and CloseCapsule commands below.
            RibbonCommandUIManager.Register(ApplicationCommands.Close,
                new RibbonCommandUIProvider(
                    Localize.Me("Close"),
                    IconsBaseDir + "32/CloseScreen.png",
                    IconsBaseDir + "16/CloseScreen.png",
                    Localize.Me("Closes the active tab.")));

            RibbonCommandUIManager.Register(ApplicationCommands.Save,
                new RibbonCommandUIProvider(
                    Localize.Me("Save"),
                    IconsBaseDir + "32/SaveScreen.png",
                    IconsBaseDir + "16/SaveScreen.png",
                    Localize.Me("Saves the active tab.")));

            // SaveAs passes the 16 folder SaveScreenAs.png in both image slots, so one picture
            // serves both sizes; SaveScreenTemplateAs reuses the same file.
            RibbonCommandUIManager.Register(ApplicationCommands.SaveAs,
                new RibbonCommandUIProvider(
                    Localize.Me("Save As"),
                    IconsBaseDir + "16/SaveScreenAs.png",
                    IconsBaseDir + "16/SaveScreenAs.png",
                    Localize.Me("Saves the active tab as a new file.")));

            // Copy, Cut, Paste, Redo, Undo and SelectAll use full pack URIs into BoardUILibrary's
            // Images/Ribbon folder instead of IconsBaseDir, and each repeats its _16 file in both
            // image slots.
            RibbonCommandUIManager.Register(ApplicationCommands.Copy,
                new RibbonCommandUIProvider(
                    Localize.Me("Copy"),
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Copy_16.png",
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Copy_16.png",
                    Localize.Me("Copy the selection and put it on the Clipboard.")));

            RibbonCommandUIManager.Register(ApplicationCommands.Cut,
                new RibbonCommandUIProvider(
                    Localize.Me("Cut"),
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Cut_16.png",
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Cut_16.png",
                    Localize.Me("Cut the selection from the document and put it on the Clipboard.")));


            // Help leaves the first image slot null, so only the 16-pixel icon is supplied, and
            // that icon comes from the BoardWorkspaceControl assembly's Images/Ribb folder rather
            // than from BoardUILibrary.
            RibbonCommandUIManager.Register(ApplicationCommands.Help,
                new RibbonCommandUIProvider(
                    Localize.Me("Online Help"),
                    null,
                    "pack://application:,,,/BoardWorkspaceControl;component/Images/Ribb/Help16.png",
                    Localize.Me("See the online manual.")));



            RibbonCommandUIManager.Register(ApplicationCommands.Paste,
                new RibbonCommandUIProvider(
                    Localize.Me("Paste"),
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Paste_16.png",
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Paste_16.png",
                    Localize.Me("Paste the contents of the Clipboard.")));

            // Redo and Undo take their icons from Images/Ribbon; the same Undo_16.png is also the
            // second image of the UndoDataEntry command below.
            RibbonCommandUIManager.Register(ApplicationCommands.Redo,
                new RibbonCommandUIProvider(
                    Localize.Me("Redo"),
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Redo_16.png",
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Redo_16.png",
                    Localize.Me("Repeats the last action.")));

            RibbonCommandUIManager.Register(ApplicationCommands.Undo,
                new RibbonCommandUIProvider(
                    Localize.Me("Undo"),
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Undo_16.png",
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Undo_16.png",
                    Localize.Me("Undoes the last action.")));

            RibbonCommandUIManager.Register(ApplicationCommands.SelectAll,
                new RibbonCommandUIProvider(
                    Localize.Me("Select All"),
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/SelectAll_16.png",
                    "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/SelectAll_16.png",
                    Localize.Me("Selects all.")));

            // Delete returns to IconsBaseDir with separate 32 and 16 files, like New, Close and
            // Save.
            RibbonCommandUIManager.Register(ApplicationCommands.Delete,
                new RibbonCommandUIProvider(
                    Localize.Me("Delete"),
                    IconsBaseDir + "32/Delete.png",
                    IconsBaseDir + "16/Delete.png",
                    Localize.Me("Deletes the active selection.")));

            #endregion

            #region Editing

            // Registering the editing providers from here means callers need only
            // RegisterUIProvidersForNonRibbonCommands; the editing method is public and can still
            // be called on its own.
            RegisterUIProviderForEditingCommands();

            #endregion

            #region Printing
            // Print is registered last; its 32 folder Print.png is the same file the PrintScreen
            // property uses for both of its images.
            RibbonCommandUIManager.Register(ApplicationCommands.Print,
                new RibbonCommandUIProvider(
                    "Print",
                    IconsBaseDir + "32/Print.png",
                    IconsBaseDir + "16/Print.png",
                    Localize.Me("Print the screen.")));
            #endregion
        }

        /// <summary>
        /// Registers the editing commands.
        /// </summary>
        public static void RegisterUIProviderForEditingCommands()
        {
            // Every editing command gets a null first image and only a 16 folder icon, so these
            // providers supply a small image and no large one.
            RibbonCommandUIManager.Register(EditingCommands.DecreaseFontSize,
                new RibbonCommandUIProvider(
                    Localize.Me("Shrink Font"),
                    null,
                    IconsBaseDir + "16/ShrinkFont16.png",
                    Localize.Me("Decrease the font size.")));

            // IncreaseFontSize mirrors the DecreaseFontSize registration above, pairing GrowFont16
            // with ShrinkFont16 in the same folder.
            RibbonCommandUIManager.Register(EditingCommands.IncreaseFontSize,
                new RibbonCommandUIProvider(
                    Localize.Me("Grow Font"),
                    null,
                    IconsBaseDir + "16/GrowFont16.png",
                    Localize.Me("Increase the font size.")));

            // ToggleBold through ToggleUnderline follow the same shape: a short label word, a null
            // first image, a 16 folder icon and a one-sentence screen tip.
            RibbonCommandUIManager.Register(EditingCommands.ToggleBold,
                new RibbonCommandUIProvider(
                    Localize.Me("Bold"),
                    null,
                    IconsBaseDir + "16/Bold16.png",
                    Localize.Me("Make the selected text bold.")));

            RibbonCommandUIManager.Register(EditingCommands.ToggleItalic,
                new RibbonCommandUIProvider(
                    Localize.Me("Italic"),
                    null,
                    IconsBaseDir + "16/Italic16.png",
                    Localize.Me("Italicize the selected text.")));

            // Subscript and Superscript are separate toggle commands, each registered with its own
            // icon file.
            RibbonCommandUIManager.Register(EditingCommands.ToggleSubscript,
                new RibbonCommandUIProvider(
                    Localize.Me("Subscript"),
                    null,
                    IconsBaseDir + "16/Subscript16.png",
                    Localize.Me("Create small letters below the text baseline.")));

            RibbonCommandUIManager.Register(EditingCommands.ToggleSuperscript,
                new RibbonCommandUIProvider(
                    Localize.Me("Superscript"),
                    null,
                    IconsBaseDir + "16/Superscript16.png",
                    Localize.Me("Create small letters above the line of text.")));

            // Underline is the last registration; no editing command here receives a large image.
            RibbonCommandUIManager.Register(EditingCommands.ToggleUnderline,
                new RibbonCommandUIProvider(
                    Localize.Me("Underline"),
                    null,
                    IconsBaseDir + "16/Underline16.png",
                    Localize.Me("Underline the selected text.")));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built with the two-argument constructor, so the command has only the name "Preview
        /// Layout" (with a space) and the Ribbon owner, and no label, images or screen tip.
        /// </summary>
        public static RibbonCommand PreviewLayout
        {
            get
            {
                // The parenthesised assignment is an expression whose value is the newly stored
                // command, so one statement caches and returns it on the first read, while later
                // reads stop at the left operand of ??.
                return previewLayout ?? (previewLayout = new RibbonCommand("Preview Layout",
                        typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon)));
            }
        }

        /// <summary>
        /// Its label is the localized text "internal command", with no images and no screen tip.
        /// </summary>
        public static RibbonCommand ManageStartUpParams
        {
            get
            {
                return manageStartUpParams ?? (manageStartUpParams = new RibbonCommand("ManageStartUpParams", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("internal command")));
            }
        }

        /// <summary>
        /// The first image slot is null, so only the second slot receives an image: a 32 folder
        /// file written as a full pack URI with an upper-case extension, rather than through
        /// IconsBaseDir.
        /// </summary>
        public static RibbonCommand OpenValet
        {
            get
            {
                return openValet ??
                       (openValet = new RibbonCommand("OpenValet",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Data Fast Track"),
                           null, "pack://application:,,,/BoardUILibrary;component/Images/WorkspaceIcons/32/icon_DFT.PNG",
                           Localize.Me("Data Fast Track.")));
            }
        }
        /// <summary>
        /// Uses an early return instead of ?? because it must add a gesture after creation; since
        /// the field is set before the F11 gesture is added, later reads return before reaching the
        /// Add, so F11 is attached once.
        /// </summary>
        public static RibbonCommand ShowControlSelection
        {
            get
            {
                if (showControlSelection != null)
                    return showControlSelection;
                // The chained assignment stores the new command in the field and in the local in
                // one step, so the gesture added through the local lands on the cached instance.
                RibbonCommand command = showControlSelection = new RibbonCommand("ShowControlSelection", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Screen Objects"), null, "pack://application:,,,/BoardUILibrary;component/Images/WorkspaceIcons/32/List-objects.png", Localize.Me("Show Control Selection."));
                command.InputGestures.Add(new KeyGesture(Key.F11));
                return command;
            }
        }

        /// <summary>
        /// The label reads "Corporate Identity Designer" while the name and screen tip say
        /// Management; only the second image slot is filled.
        /// </summary>
        public static RibbonCommand CorporateIdentityManagement
        {
            get
            {
                return corporateIdentityManagement ??
                       (corporateIdentityManagement = new RibbonCommand("CorporateIdentityManagement",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Corporate Identity Designer"), null,
                           "pack://application:,,,/BoardUILibrary;component/Images/WorkspaceIcons/32/corporate_identity_management.png",
                           Localize.Me("Corporate Identity Management.")));
            }
        }


        /// <summary>
        /// One of three picker commands, with TimeSelectionContainer and ChartsContainer, that take
        /// a _32 icon from Images/Controls in the second image slot and leave the first null.
        /// </summary>
        public static RibbonCommand ContainersContainer
        {
            get
            {
               return containersContainer ??
                      (containersContainer = new RibbonCommand("ContainersContainer",
                          typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Containers"), null,
                          "pack://application:,,,/BoardUILibrary;component/Images/Controls/Containers_32.png",
                          Localize.Me("Choose a new Container.")));
            }
        }

        /// <summary>
        /// Same shape as ContainersContainer, with the Calendar_32 icon from Images/Controls.
        /// </summary>
        public static RibbonCommand TimeSelectionContainer
        {
            get
            {
                return timeSelectionContainer ?? (timeSelectionContainer = new RibbonCommand("TimeSelectionContainer", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Time Selectors"), null, "pack://application:,,,/BoardUILibrary;component/Images/Controls/Calendar_32.png", Localize.Me("Choose a new Time Selector Control.")));
            }
        }

        /// <summary>
        /// Same shape as ContainersContainer, with the Chart_32 icon from Images/Controls.
        /// </summary>
        public static RibbonCommand ChartsContainer
        {
            get
            {
                return chartsContainer ?? (chartsContainer = new RibbonCommand("ChartsContainer", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Charts"), null, "pack://application:,,,/BoardUILibrary;component/Images/Controls/Chart_32.png", Localize.Me("Choose a new Chart Control.")));
            }
        }

        /// <summary>
        /// Block-form lazy getter; it uses the same 32/Metadata.png as ExtractMetaData, in the
        /// second slot with the first left null.
        /// </summary>
        public static RibbonCommand WorkspaceZoom
        {
            get
            {
                if (workspaceZoom == null)
                {
                    workspaceZoom = new RibbonCommand(
                   "WorkspaceZoom",
                   typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                   Localize.Me("Workspace Zoom"),
                   null,
                   IconsBaseDir + "32/Metadata.png",
                   Localize.Me("Workspace Zoom."));
                }
                return workspaceZoom;
            }
        }

        /// <summary>
        /// The command name "ExtractMetaData" has a capital D, while the backing field is
        /// extractMetadata; anything that looks the command up by name must use the exact string.
        /// </summary>
        public static RibbonCommand ExtractMetaData
        {
            get
            {
                if (extractMetadata == null)
                {
                    extractMetadata = new RibbonCommand(
                   "ExtractMetaData",
                   typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                   Localize.Me("Extract Metadata"),
                   null,
                   IconsBaseDir + "32/Metadata.png",
                   Localize.Me("Activate Metadata extraction."));
                }
                return extractMetadata;
            }
        }

        /// <summary>
        /// The F2 gesture is added inside the null branch, so it is attached exactly once, when the
        /// command is created; Shift+F2 belongs to OpenDefaultBlackBoard, so the two shortcuts
        /// differ only by the modifier.
        /// </summary>
        public static RibbonCommand QuickNewScreen
        {
            get
            {
                if (quickNewScreen == null)
                {
                    quickNewScreen = new RibbonCommand(
                    "QuickNewScreen",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Quick New Screen"),
                    null,
                    IconsBaseDir + "32/NewScreen.png",
                    Localize.Me("Create a new screen without asking to create a new capsule."));
                    // Adding this gesture outside the null check would append another F2 entry on
                    // every read of the property.
                    quickNewScreen.InputGestures.Add(new KeyGesture(Key.F2));
                }
                return quickNewScreen;
            }
        }

        /// <summary>
        /// The three speed-test commands share this shape: a null first image, one icon in the
        /// second slot and a one-sentence screen tip.
        /// </summary>
        public static RibbonCommand SpeedTestClient
        {
            get
            {
                if (speedTestClient == null)
                {
                    speedTestClient = new RibbonCommand(
                       "SpeedTestClient",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Client Speed Test"),
                       null,
                       IconsBaseDir + "32/ClientBenchmark.png",
                       Localize.Me("Run a speed test in order to find out the performances of your client machine.")
                    );
                }

                return speedTestClient;
            }
        }

        /// <summary>
        /// Unlike the client and network tests, the server test's icon comes from the 64 folder
        /// (ConnectWait.png).
        /// </summary>
        public static RibbonCommand SpeedTestServer
        {
            get
            {
                if (speedTestServer == null)
                {
                    speedTestServer = new RibbonCommand(
                       "SpeedTestServer",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Server Speed Test"),
                       null,
                       IconsBaseDir + "64/ConnectWait.png",
                       Localize.Me("Run a speed test in order to find out the performances of your server machine.")
                    );
                }

                return speedTestServer;
            }
        }

        /// <summary>
        /// Uses 32/NetworkBenchmark.png in the second slot, matching the client test's 32 folder
        /// choice.
        /// </summary>
        public static RibbonCommand SpeedTestNetwork
        {
            get
            {
                if (speedTestNetwork == null)
                {
                    speedTestNetwork = new RibbonCommand(
                       "SpeedTestNetwork",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Network Speed Test"),
                       null,
                       IconsBaseDir + "32/NetworkBenchmark.png",
                       Localize.Me("Run a speed test in order to find out the performances of your network.")
                    );
                }

                return speedTestNetwork;
            }
        }

        /// <summary>
        /// The command name is "GenerateXps" while the property is GenerateXPS. This and the PDF,
        /// Word, image, hard-copy, RTF and PowerPoint export commands take a 64 folder icon in the
        /// second slot with the first null.
        /// </summary>
        public static RibbonCommand GenerateXPS
        {
            get
            {
                if (generateXps == null)
                {
                    generateXps = new RibbonCommand(
                     "GenerateXps",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Create a XPS Document"),
                     null,
                     IconsBaseDir + "64/XPS.png",
                     Localize.Me("Export current screen to a XPS document."));
                }

                return generateXps;
            }
        }

        /// <summary>
        /// The command name "GeneratePdf" differs in casing from the property; otherwise it follows
        /// the export pattern with 64/PDF.png.
        /// </summary>
        public static RibbonCommand GeneratePDF
        {
            get
            {
                if (generatePdf == null)
                {
                    generatePdf = new RibbonCommand(
                    "GeneratePdf",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Create a PDF Document"),
                    null,
                    IconsBaseDir + "64/PDF.png",
                    Localize.Me("Export current screen to a PDF document."));
                }

                return generatePdf;
            }
        }

        /// <summary>
        /// Same export pattern, using 64/DOC.png.
        /// </summary>
        public static RibbonCommand GenerateWord
        {
            get
            {
                if (generateWord == null)
                {
                    generateWord = new RibbonCommand(
                     "GenerateWord",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Create a Microsoft Word Document"),
                     null,
                     IconsBaseDir + "64/DOC.png",
                     Localize.Me("Export current screen to a Microsoft Word document."));
                }

                return generateWord;
            }
        }

        /// <summary>
        /// The Excel export commands use 32 folder icons, unlike the 64 folder icons of the
        /// document exports above.
        /// </summary>
        public static RibbonCommand GenerateExcel
        {
            get
            {
                if (generateExcel == null)
                {
                    generateExcel = new RibbonCommand(
                     "GenerateExcel",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Create a MS Excel Workbook"),
                     null,
                     IconsBaseDir + "32/ExcelExport.png",
                     Localize.Me("Export current screen data to a Microsoft Excel Workbook."));
                }
                return generateExcel;
            }
        }

        /// <summary>
        /// Gets the generate excel with formulas.
        /// </summary>
        /// <value>The generate excel with formulas.</value>
        public static RibbonCommand GenerateExcelWithFormulas
        {
            // Differs from GenerateExcel only in name, label and screen tip; both share
            // 32/ExcelExport.png, so the label is what tells them apart in the ribbon.
            get
            {
                if (generateExcelWithFormulas == null)
                {
                    generateExcelWithFormulas = new RibbonCommand(
                        "GenerateExcelWithFormulas",
                        typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                        Localize.Me("Create a MS Excel With Formulas"),
                        null,
                         IconsBaseDir + "32/ExcelExport.png",
                        Localize.Me("Export current screen data to a Microsoft Excel Workbook replacing totals and algorithm blocks with Excel Formulas.")
                    );
                }
                return generateExcelWithFormulas;
            }
        }

        /// <summary>
        /// The property name says Pivot while the label and screen tip describe a flattened table;
        /// it has its own ExcelExportFlattening.png icon.
        /// </summary>
        public static RibbonCommand GenerateExcelPivot
        {
            get
            {
                if (generateExcelPivot == null)
                {
                    generateExcelPivot = new RibbonCommand(
                     "GenerateExcelPivot",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Create a MS Excel Workbook Flattened"),
                     null,
                     IconsBaseDir + "32/ExcelExportFlattening.png",
                     Localize.Me("Export current screen data to a Microsoft Excel Workbook as a flattened table."));
                }
                return generateExcelPivot;
            }
        }

        /// <summary>
        /// 64/Photo.png is also used by ShowImagesCache and ChangeScreenBackground.
        /// </summary>
        public static RibbonCommand GenerateImage
        {
            get
            {
                if (generateImage == null)
                {
                    generateImage = new RibbonCommand(
                     "GenerateImage",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Create an Image"),
                     null,
                     IconsBaseDir + "64/Photo.png",
                     Localize.Me("Capture current screen and generate an image file."));
                }
                return generateImage;
            }
        }

        /// <summary>
        /// Export-style command with 64/HardCopy.png in the second slot; its label and screen tip
        /// both describe a printed copy of the screen.
        /// </summary>
        public static RibbonCommand ScreenHardCopy
        {
            get
            {
                if (screenHardCopy == null)
                {
                    screenHardCopy = new RibbonCommand(
                     "ScreenHardCopy",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Print a hard copy of the screen"),
                     null,
                     IconsBaseDir + "64/HardCopy.png",
                     Localize.Me("Print an hardcopy of the screen.")
                    );
                }
                return screenHardCopy;
            }
        }

        /// <summary>
        /// Same export pattern, using 64/RTF.png.
        /// </summary>
        public static RibbonCommand GenerateRTF
        {
            get
            {
                if (generateRTF == null)
                {
                    generateRTF = new RibbonCommand(
                     "GenerateRTF",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Create RTF Document"),
                     null,
                     IconsBaseDir + "64/RTF.png",
                     Localize.Me("Export current screen to a RTF document."));
                }

                return generateRTF;
            }
        }

        /// <summary>
        /// Same export pattern, using 64/PPT.png.
        /// </summary>
        public static RibbonCommand GeneratePPT
        {
            get
            {
                if (generatePPT == null)
                {
                    generatePPT = new RibbonCommand(
                     "GeneratePPT",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Create PowerPoint Document"),
                     null,
                     IconsBaseDir + "64/PPT.png",
                     Localize.Me("Export current screen to a Microsoft PowerPoint document."));
                }

                return generatePPT;
            }
        }
        /// <summary>
        /// The label and screen tip are the same text, and only the 16 folder Exit.png is supplied.
        /// </summary>
        public static RibbonCommand ApplicationExit
        {
            get
            {
                if (applicationExit == null)
                {
                    applicationExit = new RibbonCommand(
                     "ApplicationExit",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Exit Board"),
                     null,
                     IconsBaseDir + "16/Exit.png",
                     Localize.Me("Exit Board"));
                }

                return applicationExit;
            }
        }

        /// <summary>
        /// Like ApplicationExit, only a 16 folder icon is supplied, with the first image slot null.
        /// </summary>
        public static RibbonCommand ApplicationOptions
        {
            get
            {
                if (applicationOptions == null)
                {
                    applicationOptions = new RibbonCommand(
                     "ApplicationOptions",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Board Options"),
                     null,
                     IconsBaseDir + "16/Options.png",
                     Localize.Me("Open the Board Options."));
                }
                return applicationOptions;
            }
        }

        /// <summary>
        /// The usual pairing: 32/Connect.png in the first image slot and 16/Connect.png in the
        /// second.
        /// </summary>
        public static RibbonCommand Connect
        {
            get
            {
                if (connect == null)
                {
                    connect = new RibbonCommand(
                       "Connect",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Connect"),
                       IconsBaseDir + "32/Connect.png",
                       IconsBaseDir + "16/Connect.png",
                       Localize.Me("Connect to a Board Server."));
                }

                return connect;
            }
        }

        /// <summary>
        /// Created with both images explicitly null; see the constructor call for why the nulls
        /// carry casts.
        /// </summary>
        public static RibbonCommand Disconnect
        {
            get
            {
                if (disconnect == null)
                {
                    // The (ImageSource) casts pick the constructor overload that takes images
                    // instead of path strings; two bare null literals would match both the string
                    // and the ImageSource overloads and would not compile.
                    disconnect = new RibbonCommand(
                       "Disconnect",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Disconnect"),
                       (ImageSource)null,
                       (ImageSource)null,
                       Localize.Me("Disconnect form current Board Server.")
                   );
                }

                return disconnect;
            }
        }


        /// <summary>
        /// The first image, 32/SaveCapsule.png, is shared with SaveDialog, while the second,
        /// 16/CapsuleSaveAll.png, is its own, so the two differ only in the small icon.
        /// </summary>
        public static RibbonCommand SaveAll
        {
            get
            {
                if (saveAll == null)
                {
                    saveAll = new RibbonCommand(
                     "SaveAll",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Save All"),
                     IconsBaseDir + "32/SaveCapsule.png",
                     IconsBaseDir + "16/CapsuleSaveAll.png",
                     Localize.Me("Save all the screen and the current capsule."));
                }

                return saveAll;
            }

        }

        /// <summary>
        /// Label and screen tip are both "Save Dialog"; it pairs 32/SaveCapsule.png with
        /// 16/SaveCapsule.png.
        /// </summary>
        public static RibbonCommand SaveDialog
        {
            get
            {
                if (saveDialog == null)
                {
                    saveDialog = new RibbonCommand(
                     "SaveDialog",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Save Dialog"),
                     IconsBaseDir + "32/SaveCapsule.png",
                     IconsBaseDir + "16/SaveCapsule.png",
                     Localize.Me("Save Dialog"));
                }

                return saveDialog;
            }
        }

        /// <summary>
        /// One-statement lazy getter; 32/NewGroup.png and 16/NewCapsule.png are also the images of
        /// NewCapsuleWithTheme.
        /// </summary>
        public static RibbonCommand NewCapsule
        {
            get
            {
                return newCapsule ?? (newCapsule = new RibbonCommand("NewCapsule", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("New Capsule"), IconsBaseDir + "32/NewGroup.png", IconsBaseDir + "16/NewCapsule.png", Localize.Me("Create a new capsule.")));
            }
        }

        /// <summary>
        /// The three-argument constructor sets only name, owner and label, so the screen tip goes
        /// through an object initializer. The initializer runs before the ?? assignment stores the
        /// command, so the cached instance always carries its description. No images are set.
        /// </summary>
        public static RibbonCommand DisableSharing
        {
            get
            {
                return disableSharing ??
                       (disableSharing = new RibbonCommand("DisableSharing",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Disable Mobile Sharing"))
                           { ScreenTipDescription = Localize.Me("Disable screen sharing on mobile clients.") });
            }
        }

        /// <summary>
        /// Same initializer pattern as DisableSharing: no images, with the screen tip set before
        /// the command is stored.
        /// </summary>
        public static RibbonCommand AddTileImagesToCapsule
        {
            get
            {
                return addTileImagesToCapsule ??
                       (addTileImagesToCapsule = new RibbonCommand("AddTileImagesToCapsule",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Add Tile Images To Capsule"))
                           { ScreenTipDescription = Localize.Me("Add the default tile images to the capsule.") });
            }
        }

        /// <summary>
        /// Same initializer pattern as DisableSharing and AddTileImagesToCapsule.
        /// </summary>
        public static RibbonCommand DefaultTileBackground
        {
            get
            {
                return defaultTileBackground ??
                       (defaultTileBackground = new RibbonCommand("DefaultTileBackground",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Default Tile Background"))
                           { ScreenTipDescription = Localize.Me("Change the default tile background.") });
            }
        }

        #region SHARING COMMANDS

        /// <summary>
        /// The sharing commands keep their underscore-prefixed backing fields next to their
        /// properties; each starts null like the fields above.
        /// </summary>
        private static RibbonCommand _shareSnapshotCommand;
        /// <summary>
        /// Early-return getter; with no gesture to add, it behaves the same as the ?? form. The
        /// icon files carry the size in their names (Share-screenshot32.png,
        /// Share-screenshot16.png) as well as in the folder.
        /// </summary>
        public static RibbonCommand ShareSnapshotCommand
        {
            get
            {
                if (_shareSnapshotCommand != null)
                    return _shareSnapshotCommand;
                _shareSnapshotCommand = new RibbonCommand("ShareSnapshotCommand", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Share a snapshot"), IconsBaseDir + "32/Share-screenshot32.png", IconsBaseDir + "16/Share-screenshot16.png", Localize.Me("Share the current screen's snapshot via email."));
                return _shareSnapshotCommand;
            }
        }

        private static RibbonCommand _shareFileWithoutFiltersCommand;
        /// <summary>
        /// Same early-return shape as ShareSnapshotCommand, with the Share-file icons.
        /// </summary>
        public static RibbonCommand ShareFileWithoutFiltersCommand
        {
            get
            {
                if (_shareFileWithoutFiltersCommand != null)
                    return _shareFileWithoutFiltersCommand;
                _shareFileWithoutFiltersCommand = new RibbonCommand("ShareFileWithoutFiltersCommand", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Share a file without filters"), IconsBaseDir + "32/Share-file32.png", IconsBaseDir + "16/Share-file16.png", Localize.Me("Share the current screen as file (without filters) via email."));
                return _shareFileWithoutFiltersCommand;
            }
        }

        private static RibbonCommand _shareFileWithFiltersCommand;
        /// <summary>
        /// Same shape as the other sharing commands, with the Share-file-filters icons in the 32
        /// and 16 folders.
        /// </summary>
        public static RibbonCommand ShareFileWithFiltersCommand
        {
            get
            {
                if (_shareFileWithFiltersCommand != null)
                    return _shareFileWithFiltersCommand;
                _shareFileWithFiltersCommand = new RibbonCommand("ShareFileWithFiltersCommand", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Share a file with filters"), IconsBaseDir + "32/Share-file-filters32.png", IconsBaseDir + "16/Share-file-filters16.png", Localize.Me("Share the current screen as file wit filters via email."));

                return _shareFileWithFiltersCommand;
            }
        }

        #endregion

        /// <summary>
        /// Uses the initializer pattern; the label and screen tip are the same text apart from the
        /// trailing period.
        /// </summary>
        public static RibbonCommand UpgradeCapsuleToLatestVersion
        {
            get
            {
                return upgradeCapsuleToLatestVersion ??
                       (upgradeCapsuleToLatestVersion = new RibbonCommand("UpgradeCapsuleToLatestVersion",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Update Capsule To Latest Version"))
                           { ScreenTipDescription = Localize.Me("Update Capsule To Latest Version.") });
            }
        }

        /// <summary>
        /// Initializer pattern with no images; the screen tip is set before the command is cached.
        /// </summary>
        public static RibbonCommand NewCapsuleForMobile
        {
            get
            {
                return newCapsuleForMobile ??
                       (newCapsuleForMobile = new RibbonCommand("NewCapsuleForMobile",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("New Mobile Capsule"))
                           { ScreenTipDescription = Localize.Me("Create a new capsule to be used for mobile.") });
            }
        }

        /// <summary>
        /// The property and command name say Upgrade while the label says Switch;
        /// SwitchCapsuleToStandard below is its desktop counterpart.
        /// </summary>
        public static RibbonCommand UpgradeCapsuleToMobile
        {
            get
            {
                return upgradeCapsuleToMobile ??
                (upgradeCapsuleToMobile = new RibbonCommand("UpgradeCapsuleToMobile",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Switch Capsule To Mobile"))
                    { ScreenTipDescription = Localize.Me("Enable this capsule to be used for mobile.") });
            }
        }

        /// <summary>
        /// Counterpart of UpgradeCapsuleToMobile, built the same way with a label and an
        /// initializer-set screen tip.
        /// </summary>
        public static RibbonCommand SwitchCapsuleToStandard
        {
            get
            {
                return switchCapsuleToStandard ??
                       (switchCapsuleToStandard = new RibbonCommand("SwitchCapsuleToStandard",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Switch Capsule To Standard"))
                           { ScreenTipDescription = Localize.Me("Enable this capsule to be used for desktop client.") });
            }
        }

        /// <summary>
        /// Uses the same NewGroup and NewCapsule image pair as NewCapsule, so only the label and
        /// screen tip set the two commands apart.
        /// </summary>
        public static RibbonCommand NewCapsuleWithTheme
        {
            get
            {
                return newCapsuleWithTheme ?? (newCapsuleWithTheme = new RibbonCommand("NewCapsuleWithTheme", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("(if debug) New Capsule with Theme"), IconsBaseDir + "32/NewGroup.png", IconsBaseDir + "16/NewCapsule.png", Localize.Me("Create a new capsule based on a theme.")));
            }
        }

        /// <summary>
        /// Same label, icons and screen tip as OpenCapsule but a different name and a separate
        /// instance; a command binding registered for one of them does not handle the other.
        /// </summary>
        public static RibbonCommand OpenLocalCapsule
        {
            get
            {
                if (openLocalCapsule == null)
                {
                    openLocalCapsule = new RibbonCommand(
                       "OpenLocalCapsule",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Open Capsule"),
                        IconsBaseDir + "32/OpenCapsule.png",
                        IconsBaseDir + "16/OpenCapsule.png",
                       Localize.Me("Open an existing capsule."));
                }
                return openLocalCapsule;
            }
        }

        /// <summary>
        /// Visually identical to OpenLocalCapsule; only the command name "OpenCapsule" and the
        /// object identity differ.
        /// </summary>
        public static RibbonCommand OpenCapsule
        {
            get
            {
                if (openCapsule == null)
                {
                    openCapsule = new RibbonCommand(
                       "OpenCapsule",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Open Capsule"),
                        IconsBaseDir + "32/OpenCapsule.png",
                        IconsBaseDir + "16/OpenCapsule.png",
                       Localize.Me("Open an existing capsule."));
                }
                return openCapsule;
            }
        }

        /// <summary>
        /// Adds Ctrl+O once at creation; the second image is 16/screen_16.png, whose file name
        /// differs from the first image's OpenScreen.png.
        /// </summary>
        public static RibbonCommand OpenScreens
        {
            get
            {
                if (openScreens == null)
                {
                    openScreens = new RibbonCommand(
                       "OpenScreens",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Open Screens"),
                       IconsBaseDir + "32/OpenScreen.png",
                       IconsBaseDir + "16/screen_16.png",
                       Localize.Me("Open an existing screen.")
                       );
                    // Added inside the null branch, so repeated reads of the property do not stack
                    // duplicate Ctrl+O gestures.
                    openScreens.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
                }

                return openScreens;
            }
        }

        /// <summary>
        /// Uses 16/OpenMask.png in both slots and adds Ctrl+M at creation; masks are the screen
        /// templates handled further down.
        /// </summary>
        public static RibbonCommand OpenMasks
        {
            get
            {
                if (openMasks == null)
                {
                    openMasks = new RibbonCommand(
                       "OpenMasks",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Open Masks"),
                       IconsBaseDir + "16/OpenMask.png",
                       IconsBaseDir + "16/OpenMask.png",
                       Localize.Me("Open screen masks.")
                       );
                    // Ctrl+M is bound only to this command; no other gesture here uses the M key.
                    openMasks.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
                }

                return openMasks;
            }
        }

        /// <summary>
        /// Gets two gestures, Ctrl+F4 and Ctrl+W, both invoking the same command; its icons are the
        /// CloseCapsule.png files also used by CloseCapsule.
        /// </summary>
        public static RibbonCommand CloseScreen
        {
            get
            {
                if (closeScreen == null)
                {
                    closeScreen = new RibbonCommand(
                       "CloseScreen",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Close Screen"),
                       IconsBaseDir + "32/CloseCapsule.png",
                       IconsBaseDir + "16/CloseCapsule.png",
                       Localize.Me("Close the current screen.")
                       );
                    // Ctrl+F4 is one of three F4 shortcuts: plain F4 goes to DesignMode and
                    // Shift+F4 to FullScreenMode, so the modifier alone selects the command.
                    closeScreen.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Control));
                    // A second gesture for the same command; a command can hold several gestures,
                    // and both are added only on first creation.
                    closeScreen.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control));
                }

                return closeScreen;
            }
        }

        /// <summary>
        /// The label reads "Close All" though the name says capsule; CloseAllTabs further down is a
        /// separate command with a similar screen tip.
        /// </summary>
        public static RibbonCommand CloseCapsule
        {
            get
            {
                if (closeCapsule == null)
                {
                    closeCapsule = new RibbonCommand(
                       "CloseCapsule",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Close All"),
                       IconsBaseDir + "32/CloseCapsule.png",
                       IconsBaseDir + "16/CloseCapsule.png",
                       Localize.Me("Close all the screens and the current capsule.")
                       );
                }

                return closeCapsule;
            }
        }

        /// <summary>
        /// Passes 16/SaveCapsule.png in both image slots, the same small file SaveDialog uses.
        /// </summary>
        public static RibbonCommand SaveCapsuleAs
        {
            get
            {
                return saveCapsuleAs ?? (saveCapsuleAs = new RibbonCommand("SaveCapsuleAs", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Save Capsule As"), IconsBaseDir + "16/SaveCapsule.png", IconsBaseDir + "16/SaveCapsule.png", Localize.Me("Save the current capsule with a different name.")));
            }
        }

        /// <summary>
        /// Two-argument constructor: name and owner only, with no label, images or screen tip.
        /// </summary>
        public static RibbonCommand AddScreenObject
        {
            get
            {
                return addScreenObject ?? (addScreenObject = new RibbonCommand("AddScreenObject", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon)));
            }
        }

        /// <summary>
        /// Labelled "Thumbnail" although the name is Carousel; F12 is added when the command is
        /// first created.
        /// </summary>
        public static RibbonCommand Carousel
        {
            get
            {
                if (carousel == null)
                {
                    carousel = new RibbonCommand(
                       "Carousel",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Thumbnail"),
                       IconsBaseDir + "32/Carousel.png",
                       IconsBaseDir + "16/Carousel.png",
                       Localize.Me("Switch to Thumbnail mode."));
                    // F12 sits next to F11 on ShowControlSelection; neither key has a modifier.
                    carousel.InputGestures.Add(new KeyGesture(Key.F12));
                }
                return carousel;
            }
        }

        /// <summary>
        /// Unlike most commands, the image goes in the first slot (New32.png from
        /// BoardWorkspaceControl's Images/Ribb) and the second is null. BlackSkin and PlainSkin use
        /// the same image, so only the labels differ.
        /// </summary>
        public static RibbonCommand BlueSkin
        {
            get
            {
                if (blueSkin == null)
                {
                    blueSkin = new RibbonCommand(
                     "BlueSkin",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Blue"),
                     "pack://application:,,,/BoardWorkspaceControl;component/Images/Ribb/New32.png",
                     null,
                     Localize.Me("Apply a Blue Skin for your Board Workspace."));
                }

                return blueSkin;
            }
        }

        /// <summary>
        /// Identical in shape to BlueSkin, with the same image and only a different name, label and
        /// screen tip.
        /// </summary>
        public static RibbonCommand BlackSkin
        {
            get
            {
                if (blackSkin == null)
                {
                    blackSkin = new RibbonCommand(
                     "BlackSkin",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Black"),
                     "pack://application:,,,/BoardWorkspaceControl;component/Images/Ribb/New32.png",
                     null,
                     Localize.Me("Apply a Black Skin for your Board Workspace."));
                }

                return blackSkin;
            }
        }

        /// <summary>
        /// The third skin command, built like BlueSkin and BlackSkin.
        /// </summary>
        public static RibbonCommand PlainSkin
        {
            get
            {
                if (plainSkin == null)
                {
                    plainSkin = new RibbonCommand(
                     "PlainSkin",
                     typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                     Localize.Me("Plain"),
                     "pack://application:,,,/BoardWorkspaceControl;component/Images/Ribb/New32.png",
                     null,
                     Localize.Me("Apply a Plain Skin for your Board Workspace."));
                }

                return plainSkin;
            }
        }

        /// <summary>
        /// Takes the TimeRange icons from IconsBaseDir, which are different files from the
        /// TimeRange_32.png used by the TimeRange command further down; the label is the unspaced
        /// name.
        /// </summary>
        public static RibbonCommand DBAdministration
        {
            get
            {
                if (dbadministration == null)
                {
                    dbadministration = new RibbonCommand(
                       "DBAdministration",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("DBAdministration"),
                       IconsBaseDir + "32/TimeRange.png",
                       IconsBaseDir + "16/TimeRange.png",
                       Localize.Me("Open the DB Administrations tools.")
                    );
                }

                return dbadministration;
            }
        }


        /// <summary>
        /// Built on a single constructor line inside a block-form check; Procedures_32.png fills
        /// both slots. ConfigureProceduresDB has the same label and icons, and the screen tips tell
        /// them apart: capsule and database procedures here, database procedures only there.
        /// </summary>
        public static RibbonCommand ConfigureProcedures
        {
            get
            {
                if (configureProcedures == null)
                {
                    // Both image arguments point at the same _32 file, so no separate small icon
                    // exists for this command.
                    configureProcedures = new RibbonCommand("ConfigureProcedures", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Process Modeling"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Procedures_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Procedures_32.png", Localize.Me("Manage the capsule and database procedures."));
                }

                return configureProcedures;
            }
        }


        /// <summary>
        /// Labelled "MDX Federator", with Federator_32.png in both image slots.
        /// </summary>
        public static RibbonCommand ConfigureFederator
        {
            get
            {
                return configureFederator ?? (configureFederator = new RibbonCommand("ConfigureFederator", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("MDX Federator"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Federator_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Federator_32.png", Localize.Me("Configure the MDX Federator")));
            }
        }

        /// <summary>
        /// Shares BEAM_32.png with ConfigureBEAM; this one also has a screen tip.
        /// </summary>
        public static RibbonCommand ConfigureBEAMPopup
        {
            get
            {
                return configureBEAMPopup ?? (configureBEAMPopup = new RibbonCommand("ConfigureBEAMPopup", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("BEAM"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/BEAM_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/BEAM_32.png", Localize.Me("Configure BEAM")));
            }
        }

        /// <summary>
        /// Uses the five-argument constructor, so it has a label and images but no screen tip; its
        /// label is "Predictive Analytics".
        /// </summary>
        public static RibbonCommand ConfigureBEAM
        {
            get
            {
                return configureBEAM ?? (configureBEAM = new RibbonCommand("ConfigureBEAM", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Predictive Analytics"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/BEAM_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/BEAM_32.png"));
            }
        }

        /// <summary>
        /// Five-argument constructor with no screen tip; it reuses Relations_32.png, which
        /// ConfigureRelations also uses.
        /// </summary>
        public static RibbonCommand ConfigureBEAMClustering
        {
            get
            {
                return configureBEAMClustering ?? (configureBEAMClustering = new RibbonCommand("ConfigureBEAMClustering", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Clustering"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Relations_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Relations_32.png"));
            }
        }

        /// <summary>
        /// Same label and icons as ConfigureProcedures, a different command name and a screen tip
        /// limited to database procedures.
        /// </summary>
        public static RibbonCommand ConfigureProceduresDB
        {
            get
            {
                return configureProceduresDB ?? (configureProceduresDB = new RibbonCommand("ConfigureProceduresDB", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Process Modeling"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Procedures_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Procedures_32.png", Localize.Me("Manage the database procedures")));
            }
        }

        /// <summary>
        /// ClearCache, ClearImageCache and ClearSlidingPanelSettings all share the 32 and 16 folder
        /// ClearCache.png files and differ only in name, label and screen tip.
        /// </summary>
        public static RibbonCommand ClearCache
        {
            get
            {
                if (clearCache == null)
                {
                    clearCache = new RibbonCommand(
                       "ClearCache",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Clear Data Dictionaries Cache"),
                       IconsBaseDir + "32/ClearCache.png",
                       IconsBaseDir + "16/ClearCache.png",
                       Localize.Me("Clear the Data Dictionaries Cache.")
                    );
                }
                return clearCache;
            }
        }

        /// <summary>
        /// Second of the three cache-clearing commands sharing the ClearCache icons.
        /// </summary>
        public static RibbonCommand ClearImageCache
        {
            get
            {
                if (clearImageCache == null)
                {
                    clearImageCache = new RibbonCommand(
                    "ClearImageCache",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Clear Image Cache"),
                    IconsBaseDir + "32/ClearCache.png",
                    IconsBaseDir + "16/ClearCache.png",
                    Localize.Me("Clear the Image Cache.")
                    );
                }
                return clearImageCache;
            }
        }

        /// <summary>
        /// Third of the cache-clearing commands, with the same icons as ClearCache.
        /// </summary>
        public static RibbonCommand ClearSlidingPanelSettings
        {
            get
            {
                if (clearSlidingPanelSettings == null)
                {
                    clearSlidingPanelSettings = new RibbonCommand(
                    "ClearSlidingPanelSettings",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Clear Sliding Panel Settings"),
                    IconsBaseDir + "32/ClearCache.png",
                    IconsBaseDir + "16/ClearCache.png",
                    Localize.Me("Clear the Sliding Panel Settings.")
                    );
                }
                return clearSlidingPanelSettings;
            }
        }

        /// <summary>
        /// Five-argument constructor: label and images without a screen tip. Benchmark and ForceGC
        /// are built the same way.
        /// </summary>
        public static RibbonCommand DumpObjects
        {
            get
            {
                if (dumpObjects == null)
                {
                    dumpObjects = new RibbonCommand(
                       "DumpObjects",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Dump Objects"),
                       IconsBaseDir + "32/DumpObjects.png",
                       IconsBaseDir + "16/DumpObjects.png"
                    );
                }
                return dumpObjects;
            }
        }

        /// <summary>
        /// Same shape as DumpObjects, with the Clock icons.
        /// </summary>
        public static RibbonCommand Benchmark
        {
            get
            {
                if (benchmark == null)
                {
                    benchmark = new RibbonCommand(
                       "Benchmark",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Benchmark"),
                       IconsBaseDir + "32/Clock.png",
                       IconsBaseDir + "16/Clock.png"
                    );
                }
                return benchmark;
            }
        }

        /// <summary>
        /// Same shape as DumpObjects, with the ForceGc icons.
        /// </summary>
        public static RibbonCommand ForceGC
        {
            get
            {
                if (forceGC == null)
                {
                    forceGC = new RibbonCommand(
                       "ForceGC",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Force GC"),
                       IconsBaseDir + "32/ForceGc.png",
                       IconsBaseDir + "16/ForceGc.png"
                    );
                }
                return forceGC;
            }
        }

        /// <summary>
        /// The command name is "Record Session" with a space, unlike the property name; anything
        /// that looks commands up by name must use that exact string. It has no screen tip.
        /// </summary>
        public static RibbonCommand RecordSession
        {
            get
            {
                if (recordSession == null)
                {
                    recordSession = new RibbonCommand(
                           "Record Session",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Record Session"),
                           IconsBaseDir + "32/RecordSession.png",
                           IconsBaseDir + "16/RecordSession.png"
                    );
                }
                return recordSession;
            }
        }

        /// <summary>
        /// The command name is "Stop Recording", which matches neither the property nor the field
        /// name.
        /// </summary>
        public static RibbonCommand StopRecordSession
        {
            get
            {
                if (stopRecordSession == null)
                {
                    stopRecordSession = new RibbonCommand(
                           "Stop Recording",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Stop Recording"),
                           IconsBaseDir + "32/StopRecordSession.png",
                           IconsBaseDir + "16/StopRecordSession.png"
                    );
                }
                return stopRecordSession;
            }
        }

        /// <summary>
        /// The command name is "Play Session" with a space, following the other session commands.
        /// </summary>
        public static RibbonCommand PlaySession
        {
            get
            {
                if (playSession == null)
                {
                    playSession = new RibbonCommand(
                           "Play Session",
                           typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                           Localize.Me("Play Session"),
                           IconsBaseDir + "32/PlaySession.png",
                           IconsBaseDir + "16/PlaySession.png"
                    );
                }

                return playSession;
            }
        }

        /// <summary>
        /// One-statement lazy getter using Select_32.png and Select_16.png from Images/Ribbon, a
        /// true large/small pair.
        /// </summary>
        public static RibbonCommand Select
        {
            get
            {
                return select ?? (select = new RibbonCommand("Select", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Select"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Select_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Select_16.png", Localize.Me("Open the Select window.")));
            }
        }

        /// <summary>
        /// GoToScreen, GoToScreenSelf and GoToScreenSelfNoHistory share the GoToScreen icons; each
        /// is a separate instance, so each needs its own command binding.
        /// </summary>
        public static RibbonCommand GoToScreen
        {
            get
            {
                if (goToScreen == null)
                {
                    goToScreen = new RibbonCommand(
                       "GoToScreen",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Go To Screen"),
                       IconsBaseDir + "32/GoToScreen.png",
                       IconsBaseDir + "16/GoToScreen.png",
                       Localize.Me("Go to a screen contained in this capsule.")
                    );
                }
                return goToScreen;
            }
        }

        /// <summary>
        /// Same icons as GoToScreen; the label adds "(Self)".
        /// </summary>
        public static RibbonCommand GoToScreenSelf
        {
            get
            {
                if (goToScreenSelf == null)
                {
                    goToScreenSelf = new RibbonCommand(
                       "GoToScreenSelf",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Go To Screen (Self)"),
                       IconsBaseDir + "32/GoToScreen.png",
                       IconsBaseDir + "16/GoToScreen.png",
                       Localize.Me("Go to this screen.")
                    );
                }
                return goToScreenSelf;
            }
        }

        /// <summary>
        /// Third variant with the same icons; its label and screen tip are the same text.
        /// </summary>
        public static RibbonCommand GoToScreenSelfNoHistory
        {
            get
            {
                if (goToScreenSelfNoHistory == null)
                {
                    goToScreenSelfNoHistory = new RibbonCommand(
                       "GoToScreenSelfNoHistory",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Go To Screen (Self and Add No History)"),
                       IconsBaseDir + "32/GoToScreen.png",
                       IconsBaseDir + "16/GoToScreen.png",
                       Localize.Me("Go To Screen (Self and Add No History).")
                    );
                }
                return goToScreenSelfNoHistory;
            }
        }

        /// <summary>
        /// Passes 16/CopyScreen.png in both slots, and its label and screen tip are the same
        /// sentence.
        /// </summary>
        public static RibbonCommand CopyScreen
        {
            get
            {
                if (copyScreen == null)
                {
                    copyScreen = new RibbonCommand(
                       "CopyScreen",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Copy the entire screen to clipboard"),
                       IconsBaseDir + "16/CopyScreen.png",
                       IconsBaseDir + "16/CopyScreen.png",
                       Localize.Me("Copy the entire screen to clipboard"));
                }
                return copyScreen;
            }
        }

        /// <summary>
        /// Unlike CopyScreen, it has distinct 32 and 16 icons (Paste.png); its label and screen tip
        /// are the same text.
        /// </summary>
        public static RibbonCommand PasteScreen
        {
            get
            {
                if (pasteScreen == null)
                {
                    pasteScreen = new RibbonCommand(
                       "PasteScreen",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Paste the entire screen from clipboard"),
                       IconsBaseDir + "32/Paste.png",
                       IconsBaseDir + "16/Paste.png",
                       Localize.Me("Paste the entire screen from clipboard"));
                }
                return pasteScreen;
            }
        }

        /// <summary>
        /// The back and forward navigation commands take ButtonBack and ButtonForward in 32/16
        /// pairs and get no gestures.
        /// </summary>
        public static RibbonCommand NavigatePreviousScreen
        {
            get
            {
                if (navigatePreviousScreen == null)
                {
                    navigatePreviousScreen = new RibbonCommand(
                    "NavigatePreviousScreen",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Navigate previous Screen"),
                    IconsBaseDir + "32/ButtonBack.png",
                    IconsBaseDir + "16/ButtonBack.png",
                    Localize.Me("Navigate to previous screen.")
                    );
                }

                return navigatePreviousScreen;
            }
        }

        /// <summary>
        /// Counterpart of NavigatePreviousScreen with the ButtonForward icons.
        /// </summary>
        public static RibbonCommand NavigateForwardScreen
        {
            get
            {
                if (navigateForwardScreen == null)
                {
                    navigateForwardScreen = new RibbonCommand(
                    "NavigateForwardScreen",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Navigate forward Screen"),
                    IconsBaseDir + "32/ButtonForward.png",
                    IconsBaseDir + "16/ButtonForward.png",
                    Localize.Me("Navigate to next screen.")
                    );
                }

                return navigateForwardScreen;
            }
        }

        /// <summary>
        /// Adds Ctrl+Home when first created; it is the only navigation command with a shortcut.
        /// </summary>
        public static RibbonCommand NavigateHomeScreen
        {
            get
            {
                if (navigateHomeScreen == null)
                {
                    navigateHomeScreen = new RibbonCommand(
                    "NavigateHomeScreen",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Navigate home Screen"),
                    IconsBaseDir + "32/Home2.png",
                    IconsBaseDir + "16/Home2.png",
                    Localize.Me("Navigate to the home screen.")
                    );
                    // Ctrl+Home is attached once, inside the null branch, like the other gestures
                    // in this class.
                    navigateHomeScreen.InputGestures.Add(new KeyGesture(Key.Home, ModifierKeys.Control));
                }

                return navigateHomeScreen;
            }
        }

        /// <summary>
        /// Uses the CloseBlueButton icons; its screen tip describes closing the screens and then
        /// the capsule, close to CloseCapsule's.
        /// </summary>
        public static RibbonCommand CloseAllTabs
        {
            get
            {
                if (closeAllTabs == null)
                {
                    closeAllTabs = new RibbonCommand(
                    "CloseAllTabs",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Close All Tabs"),
                    IconsBaseDir + "32/CloseBlueButton.png",
                    IconsBaseDir + "16/CloseBlueButton.png",
                    Localize.Me("Close all the screens and then close the capsule.")
                    );
                }
                return closeAllTabs;
            }
        }

        /// <summary>
        /// The property, field and command name are all spelled "ParallelLayotExecution" as
        /// written, so lookups by name must match that spelling.
        /// </summary>
        public static RibbonCommand ParallelLayotExecution
        {
            get
            {
                if (parallelLayotExecution == null)
                {
                    parallelLayotExecution = new RibbonCommand(
                       "ParallelLayotExecution",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Parallel Execution"),
                       IconsBaseDir + "32/Diagram.png",
                       IconsBaseDir + "16/Diagram.png",
                       Localize.Me("Enable parallel execution of screen layouts.")
                    );
                }
                return parallelLayotExecution;
            }
        }

        /// <summary>
        /// Pairs a 64 folder Photo.png with a 32 folder one, one size step above the usual 32/16
        /// pairing.
        /// </summary>
        public static RibbonCommand ShowImagesCache
        {
            get
            {
                if (showImagesCache == null)
                {
                    showImagesCache = new RibbonCommand("ShowImagesCache", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Capsule Images"), IconsBaseDir + "64/Photo.png", IconsBaseDir + "32/Photo.png", Localize.Me("Show the images contained in this capsule."));
                }
                return showImagesCache;
            }
        }

        /// <summary>
        /// The command name "printTemplate" starts lower-case, unlike the other names; both image
        /// arguments are string.Empty.
        /// </summary>
        public static RibbonCommand PrintTemplate
        {
            get
            {
                return printTemplate ?? (printTemplate = new RibbonCommand("printTemplate", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Print Template"), string.Empty, string.Empty, Localize.Me("Manage the print template of this capsule.")));
            }
        }

        /// <summary>
        /// Same shape as PrintTemplate, with string.Empty image arguments and a localized label and
        /// screen tip.
        /// </summary>
        public static RibbonCommand SlidingPanelConfigurator
        {
            get
            {
                return slidingPanelConfigurator ?? (slidingPanelConfigurator = new RibbonCommand("SlidingPanelConfigurator", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Sliding Panel Settings"), string.Empty, string.Empty, Localize.Me("Configure the sliding panel for this capsule.")));
            }
        }

        /// <summary>
        /// Same shape as PrintTemplate; the label and screen tip are the same text apart from the
        /// trailing period.
        /// </summary>
        public static RibbonCommand GlobalizeCapsule
        {
            get
            {
                return globalizeCapsule ?? (globalizeCapsule = new RibbonCommand("GlobalizeCapsule", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Collect text for localization"), string.Empty, string.Empty, Localize.Me("Collect text for localization.")));
            }
        }

        /// <summary>
        /// Labelled "Lock Size", and it reuses the QuickTabs icons that the QuickTabs command also
        /// uses.
        /// </summary>
        public static RibbonCommand LockAspectRatio
        {
            get
            {
                if (lockAspectRatio == null)
                {
                    lockAspectRatio = new RibbonCommand(
                       "LockAspectRatio",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Lock Size"),
                       IconsBaseDir + "32/QuickTabs.png",
                       IconsBaseDir + "16/QuickTabs.png",
                       Localize.Me("Locks screen and objects size (does not adapt the screen to display resolution changes).")
                    );
                }
                return lockAspectRatio;
            }
        }

        /// <summary>
        /// Labelled "Multi Database"; its Multidatabase icons come from the 32 and 16 folders.
        /// </summary>
        public static RibbonCommand IsNotSynchronized
        {
            get
            {
                return isNotSynchronized ?? (isNotSynchronized = new RibbonCommand("IsNotSynchronized", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Multi Database"), IconsBaseDir + "32/Multidatabase.png", IconsBaseDir + "16/Multidatabase.png", Localize.Me("Allow objects on this screen to query different databases.")));
            }
        }

        /// <summary>
        /// The ImageSource casts choose the image overload with no images; the label "Database" is
        /// also used by ChangeLastDb.
        /// </summary>
        public static RibbonCommand ChangeDb
        {
            get
            {
                return changeDb ?? (changeDb = new RibbonCommand("ChangeDb", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Database"), (ImageSource)null, (ImageSource)null, Localize.Me("Select a database.")));
            }
        }

        /// <summary>
        /// Three-argument constructor with the label cast to string, so the null binds to the
        /// string label parameter and the command has no label text.
        /// </summary>
        public static RibbonCommand ChangeAdminDb
        {
            get
            {
                return changeAdminDb ?? (changeAdminDb = new RibbonCommand("ChangeAdminDb", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), (string)null));
            }
        }

        /// <summary>
        /// Same label as ChangeDb but a separate command built with the three-argument constructor
        /// and no images.
        /// </summary>
        public static RibbonCommand ChangeLastDb
        {
            get
            {
                return changeLastDb ?? (changeLastDb = new RibbonCommand("ChangeLastDb", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Database")));
            }
        }

        /// <summary>
        /// Both images are null through the ImageSource overload; only a label and screen tip are
        /// set.
        /// </summary>
        public static RibbonCommand ScreenName
        {
            get
            {
                return screenName ?? (screenName = new RibbonCommand("ScreenName", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Screen Name"), (ImageSource)null, (ImageSource)null, Localize.Me("Insert a name for this screen.")));
            }
        }

        /// <summary>
        /// Same construction as ScreenName: ImageSource casts for the empty images, with a label
        /// and screen tip.
        /// </summary>
        public static RibbonCommand HomeScreen
        {
            get
            {
                return homeScreen ?? (homeScreen = new RibbonCommand("HomeScreen", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Home Screen"), (ImageSource)null, (ImageSource)null, Localize.Me("Choose the home screen.")));
            }
        }

        /// <summary>
        /// 32/KeyOpen.png fills both slots; SetCapsuleEditPassword below follows the same pattern
        /// with KeyEdit.png.
        /// </summary>
        public static RibbonCommand SetCapsuleOpenPassword
        {
            get
            {
                return setCapsuleOpenPassword ?? (setCapsuleOpenPassword = new RibbonCommand("SetCapsuleOpenPassword", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Set Opening Password"), IconsBaseDir + "32/KeyOpen.png", IconsBaseDir + "32/KeyOpen.png", Localize.Me("Sets a password that will be required to open this capsule.")));
            }
        }

        /// <summary>
        /// Same shape as SetCapsuleOpenPassword, with the KeyEdit icon.
        /// </summary>
        public static RibbonCommand SetCapsuleEditPassword
        {
            get
            {
                return setCapsuleEditPassword ?? (setCapsuleEditPassword = new RibbonCommand("SetCapsuleEditPassword", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Set Editing Password"), IconsBaseDir + "32/KeyEdit.png", IconsBaseDir + "32/KeyEdit.png", Localize.Me("Sets a password that will be required to edit this capsule.")));
            }
        }

        /// <summary>
        /// Uses the Hosts icons in a 32/16 pair; SelectedHost below has only a label.
        /// </summary>
        public static RibbonCommand EditHosts
        {
            get
            {
                return editHosts ?? (editHosts = new RibbonCommand("EditHosts", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Edit Hosts"), IconsBaseDir + "32/Hosts.png", IconsBaseDir + "16/Hosts.png", Localize.Me("Edit the list of configured hosts.")));
            }
        }

        /// <summary>
        /// Three-argument constructor with only the label "Host".
        /// </summary>
        public static RibbonCommand SelectedHost
        {
            get
            {
                return selectedHost ?? (selectedHost = new RibbonCommand("SelectedHost", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Host")));
            }
        }

        /// <summary>
        /// ThemeBlue, ThemeBlack and ThemeSilver each have their own 32/16 icon pair; the other
        /// theme commands below reuse the ThemeSilver files.
        /// </summary>
        public static RibbonCommand ThemeBlue
        {
            get
            {
                return themeBlue ?? (themeBlue = new RibbonCommand("ThemeBlue", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Blue Theme"), IconsBaseDir + "32/ThemeBlue32.png", IconsBaseDir + "16/ThemeBlue16.png", Localize.Me("Switches the Ribbon to use the built-in blue color scheme.")));
            }
        }

        /// <summary>
        /// Own ThemeBlack icons, built like ThemeBlue.
        /// </summary>
        public static RibbonCommand ThemeBlack
        {
            get
            {
                return themeBlack ?? (themeBlack = new RibbonCommand("ThemeBlack", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Black Theme"), IconsBaseDir + "32/ThemeBlack32.png", IconsBaseDir + "16/ThemeBlack16.png", Localize.Me("Switches the Ribbon to use the built-in black color scheme.")));
            }
        }

        /// <summary>
        /// Its ThemeSilver icons are reused by Classic, Aero, High Contrast, the Luna variants and
        /// Royale.
        /// </summary>
        public static RibbonCommand ThemeSilver
        {
            get
            {
                return themeSilver ?? (themeSilver = new RibbonCommand("ThemeSilver", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Silver Theme"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in Silver color scheme.")));
            }
        }

        /// <summary>
        /// Reuses the ThemeSilver icons, so only the label and screen tip distinguish it in the
        /// ribbon.
        /// </summary>
        public static RibbonCommand ThemeClassic
        {
            get
            {
                return themeClassic ?? (themeClassic = new RibbonCommand("ThemeClassic", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Classic"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in Classic color scheme.")));
            }
        }

        /// <summary>
        /// Reuses the ThemeSilver icons, like ThemeClassic.
        /// </summary>
        public static RibbonCommand ThemeAero
        {
            get
            {
                return themeAero ?? (themeAero = new RibbonCommand("ThemeAero", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Aero"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in Aero color scheme.")));
            }
        }

        /// <summary>
        /// Reuses the ThemeSilver icons, like ThemeClassic.
        /// </summary>
        public static RibbonCommand ThemeHighContrast
        {
            get
            {
                return themeHighContrast ?? (themeHighContrast = new RibbonCommand("ThemeHighContrast", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("High Contrast"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in High Contrast color scheme.")));
            }
        }
        /// <summary>
        /// Reuses the ThemeSilver icons; the label is "Luna Homestead" while the name says
        /// LunaHome.
        /// </summary>
        public static RibbonCommand ThemeLunaHome
        {
            get
            {
                return themeLunaHome ?? (themeLunaHome = new RibbonCommand("ThemeLunaHome", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Luna Homestead"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in Luna Homestead color scheme.")));
            }
        }

        /// <summary>
        /// Reuses the ThemeSilver icons, like the other Luna theme commands.
        /// </summary>
        public static RibbonCommand ThemeLunaMetallic
        {
            get
            {
                return themeLunaMetallic ?? (themeLunaMetallic = new RibbonCommand("ThemeLunaMetallic", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Luna Metallic"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in Luna Metallic color scheme.")));
            }
        }

        /// <summary>
        /// Reuses the ThemeSilver icons; its screen tip names the plain Luna scheme.
        /// </summary>
        public static RibbonCommand ThemeLunaNormal
        {
            get
            {
                return themeLunaNormal ?? (themeLunaNormal = new RibbonCommand("ThemeLunaNormal", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Luna Normal"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in Luna color scheme.")));
            }
        }

        /// <summary>
        /// Reuses the ThemeSilver icons, like ThemeClassic.
        /// </summary>
        public static RibbonCommand ThemeRoyale
        {
            get
            {
                return themeRoyale ?? (themeRoyale = new RibbonCommand("ThemeRoyale", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Royale"), IconsBaseDir + "32/ThemeSilver32.png", IconsBaseDir + "16/ThemeSilver16.png", Localize.Me("Switches the Ribbon to use the built-in Royale color scheme.")));
            }
        }

        /// <summary>
        /// The label is a bare null, which compiles because the two (ImageSource) casts already
        /// select the overload; the command has a screen tip but no label or images.
        /// </summary>
        public static RibbonCommand ThemeCustom
        {
            get
            {
                return themeCustom ?? (themeCustom = new RibbonCommand("ThemeCustom", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), null, (ImageSource)null, (ImageSource)null, Localize.Me("Switches the Ribbon to use a custom color scheme.")));
            }
        }

        /// <summary>
        /// Three-argument constructor with a label only; the three-modifier gesture is added when
        /// the command is first created.
        /// </summary>
        public static RibbonCommand TicketSnapshot
        {
            get
            {
                if (ticketSnapshot == null)
                {
                    ticketSnapshot = new RibbonCommand("TicketSnapshot", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Ticket Snapshot"));
                    // The modifiers are combined with |, so the gesture fires only with Ctrl, Alt
                    // and Shift all held together with T.
                    ticketSnapshot.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift));
                }

                return ticketSnapshot;
            }
        }

        /// <summary>
        /// Uses the TaskManager icons in a 32/16 pair.
        /// </summary>
        public static RibbonCommand TaskManager
        {
            get
            {
                return taskManager ?? (taskManager = new RibbonCommand("TaskManager", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Task Manager"), IconsBaseDir + "32/TaskManager.png", IconsBaseDir + "16/TaskManager.png", Localize.Me("Open the Board Task Manager.")));
            }
        }

        /// <summary>
        /// Its QuickTabs icons are also used by LockAspectRatio.
        /// </summary>
        public static RibbonCommand QuickTabs
        {
            get
            {
                return quickTabs ?? (quickTabs = new RibbonCommand("QuickTabs", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Quick Tabs"), IconsBaseDir + "32/QuickTabs.png", IconsBaseDir + "16/QuickTabs.png", Localize.Me("Switch to Quick Tabs mode.")));
            }
        }

        /// <summary>
        /// Labelled "Edit Mode" while the screen tip says Design Mode; plain F4 is added at
        /// creation. With Shift+F4 on FullScreenMode and Ctrl+F4 on CloseScreen, the F4 key serves
        /// three commands, told apart by modifier.
        /// </summary>
        public static RibbonCommand DesignMode
        {
            get
            {
                if (designMode == null)
                {
                    designMode = new RibbonCommand("DesignMode", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                        Localize.Me("Edit Mode"),
                        "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/EditMode_32.png",
                        "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/EditMode_32.png",
                        Localize.Me("Switch to Design Mode."));

                    // Added once inside the null branch; a plain function key is accepted by
                    // KeyGesture without a modifier.
                    designMode.InputGestures.Add(new KeyGesture(Key.F4));
                }

                return designMode;
            }
        }

        /// <summary>
        /// EditMode_32-style pair from Images/Ribbon (FullScreen_32.png in both slots) with
        /// Shift+F4 added at creation.
        /// </summary>
        public static RibbonCommand FullScreenMode
        {
            get
            {
                if (fullScreenMode == null)
                {
                    fullScreenMode = new RibbonCommand("FullScreenMode", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Full Screen"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/FullScreen_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/FullScreen_32.png", Localize.Me("Switch to full screen view."));
                    // Shift+F4 must stay distinct from DesignMode's F4 and CloseScreen's Ctrl+F4.
                    fullScreenMode.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Shift));
                }

                return fullScreenMode;
            }
        }

        /// <summary>
        /// Mixes icon sources: the first image is 32/CheckMark.png from IconsBaseDir and the second
        /// is Agree_16.png from Images/Ribbon. F9 is added at creation.
        /// </summary>
        public static RibbonCommand SaveData
        {
            get
            {
                if (saveData == null)
                {
                    saveData = new RibbonCommand("SaveData", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Save Data Entry"), IconsBaseDir + "32/CheckMark.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Agree_16.png", Localize.Me("Save Data Entry."));
                    // F9 is the only shortcut bound to a data-entry command here; UndoDataEntry
                    // has none.
                    saveData.InputGestures.Add(new KeyGesture(Key.F9));
                }

                return saveData;
            }
        }

        /// <summary>
        /// Labelled "Reset Data Entry"; it pairs 32/Undo.png from IconsBaseDir with Undo_16.png
        /// from Images/Ribbon, the file also registered for ApplicationCommands.Undo.
        /// </summary>
        public static RibbonCommand UndoDataEntry
        {
            get
            {
                return undoDataEntry ?? (undoDataEntry = new RibbonCommand("UndoDataEntry", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Reset Data Entry"), IconsBaseDir + "32/Undo.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Undo_16.png", Localize.Me("Reset Data Entry.")));
            }
        }

        /// <summary>
        /// 64/Locker.png fills both slots.
        /// </summary>
        public static RibbonCommand Security
        {
            get
            {
                return security ?? (security = new RibbonCommand("Security", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Security"), IconsBaseDir + "64/Locker.png", IconsBaseDir + "64/Locker.png", Localize.Me("Manage all the Board Security.")));
            }
        }

        public static RibbonCommand ConfigureEntities
        {

            get { return configureEntities ?? (configureEntities = new RibbonCommand("ConfigureEntities", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Entities"), "/BoardSharedStructures;component/BoardSilverlightSharedStructures/DragDropLayout/Images/Entities.png", "/BoardSharedStructures;component/BoardSilverlightSharedStructures/DragDropLayout/Images/Entities.png", Localize.Me("Manage the Entities of the selected database."))); }
        }

        /// <summary>
        /// ConfigureRelations, DataReader, Rules and TimeRange share a pattern: one _32 file from
        /// Images/Ribbon in both slots and a screen tip naming the selected database.
        /// </summary>
        public static RibbonCommand ConfigureRelations
        {

            get { return configureRelations ?? (configureRelations = new RibbonCommand("ConfigureRelations", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Relationships"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Relations_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Relations_32.png", Localize.Me("Manage the Relationships of the selected database."))); }
        }

        /// <summary>
        /// Same relative BoardSharedStructures path form as ConfigureEntities, with Cubes.png.
        /// </summary>
        public static RibbonCommand ConfigureCubes
        {

            get { return configureCubes ?? (configureCubes = new RibbonCommand("ConfigureCubes", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Cubes"), "/BoardSharedStructures;component/BoardSilverlightSharedStructures/DragDropLayout/Images/Cubes.png", "/BoardSharedStructures;component/BoardSilverlightSharedStructures/DragDropLayout/Images/Cubes.png", Localize.Me("Manage the Cubes of the selected database."))); }
        }

        /// <summary>
        /// Database-management command in the same pattern as ConfigureRelations, with
        /// DataReader_32.png.
        /// </summary>
        public static RibbonCommand DataReader
        {

            get { return dataReader ?? (dataReader = new RibbonCommand("DataReader", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Data Reader"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/DataReader_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/DataReader_32.png", Localize.Me("Manage the Data Reader of the selected database."))); }
        }


        /// <summary>
        /// Same pattern as ConfigureRelations, with Rules_32.png.
        /// </summary>
        public static RibbonCommand Rules
        {

            get { return rules ?? (rules = new RibbonCommand("Rules", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Rules"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Rules_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Rules_32.png", Localize.Me("Manage the Rules of the selected database."))); }
        }


        /// <summary>
        /// Same pattern as ConfigureRelations, with TimeRange_32.png; DBAdministration uses
        /// different TimeRange files from IconsBaseDir.
        /// </summary>
        public static RibbonCommand TimeRange
        {

            get { return timeRange ?? (timeRange = new RibbonCommand("TimeRange", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Time Range"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/TimeRange_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/TimeRange_32.png", Localize.Me("Manage the Time Range of the selected database."))); }
        }


        /// <summary>
        /// Uses the DatabaseSearch icons from IconsBaseDir in a 32/16 pair.
        /// </summary>
        public static RibbonCommand DBVerify
        {

            get { return dBVerify ?? (dBVerify = new RibbonCommand("DBVerify", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("DB Verify"), IconsBaseDir + "32/DatabaseSearch.png", IconsBaseDir + "16/DatabaseSearch.png", Localize.Me("Verify the integrity and the optimisation of the selected database."))); }
        }


        /// <summary>
        /// Labelled "Search Engine" while the name says CrawlerScan; the first image is null and
        /// only Crawler_16.png is supplied.
        /// </summary>
        public static RibbonCommand CrawlerScan
        {

            get { return crawlerScan ?? (crawlerScan = new RibbonCommand("CrawlerScan", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Search Engine"), null, "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Crawler_16.png", Localize.Me("Start Search Scan"))); }
        }


        /// <summary>
        /// Log_16.png fills both slots.
        /// </summary>
        public static RibbonCommand Log
        {

            get { return log ?? (log = new RibbonCommand("Log", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Log"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Log_16.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/Log_16.png", Localize.Me("View the log file of the selected database."))); }
        }


        /// <summary>
        /// UnloadDatabase, UnloadAllDatabases, MigrateCubes, BackupDatabase and RestoreDatabase use
        /// the three-argument constructor: a label and no images or screen tip.
        /// </summary>
        public static RibbonCommand UnloadDatabase
        {

            get { return unloadDatabase ?? (unloadDatabase = new RibbonCommand("UnloadDatabase", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Unload"))); }
        }

        /// <summary>
        /// Label only, like UnloadDatabase.
        /// </summary>
        public static RibbonCommand UnloadAllDatabases
        {
            get
            {
                return unloadAllDatabases ?? (unloadAllDatabases = new RibbonCommand("UnloadAllDatabases", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Unload All Databases")));
            }
        }

        /// <summary>
        /// Label only, like UnloadDatabase.
        /// </summary>
        public static RibbonCommand MigrateCubes
        {
            get
            {
                return migrateCubes ?? (migrateCubes = new RibbonCommand("MigrateCubes", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Migrate Cubes")));
            }
        }
        /// <summary>
        /// The backing field is named backup while the property and command name say
        /// BackupDatabase.
        /// </summary>
        public static RibbonCommand BackupDatabase
        {
            get
            {
                return backup ?? (backup = new RibbonCommand("BackupDatabase", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Backup")));
            }
        }

        /// <summary>
        /// The backing field is restore while the command name is RestoreDatabase.
        /// </summary>
        public static RibbonCommand RestoreDatabase
        {

            get { return restore ?? (restore = new RibbonCommand("RestoreDatabase", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Restore"))); }
        }

        /// <summary>
        /// Five-argument constructor with 64/UnloadDB.png in both slots and no screen tip.
        /// </summary>
        public static RibbonCommand AllowUtilities
        {
            get
            {
                return allowUtilities ?? (allowUtilities = new RibbonCommand("AllowUtilities", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Utilities"), IconsBaseDir + "64/UnloadDB.png", IconsBaseDir + "64/UnloadDB.png"));
            }
        }

        /// <summary>
        /// Labelled "New DB", with NewDB_16.png in both slots.
        /// </summary>
        public static RibbonCommand CreateDatabase
        {

            get { return createDatabase ?? (createDatabase = new RibbonCommand("CreateDatabase", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("New DB"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/NewDB_16.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/NewDB_16.png", Localize.Me("Create a new database."))); }
        }


        /// <summary>
        /// The command name is "FastTrack" while the property is SQLFederator, so lookups by name
        /// must use "FastTrack".
        /// </summary>
        public static RibbonCommand SQLFederator
        {

            get { return sqlFederator ?? (sqlFederator = new RibbonCommand("FastTrack", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("SQL FastTrack"), "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/FastTrack_32.png", "pack://application:,,,/BoardUILibrary;component/Images/Ribbon/FastTrack_32.png", Localize.Me("Create a new database from a SQL data source."))); }
        }


        /// <summary>
        /// The command name is "Federator", and the icon comes from BoardStyles/Common/Images
        /// rather than Images/Ribbon.
        /// </summary>
        public static RibbonCommand AllowFederator
        {
            get
            {
                return allowFederator ?? (allowFederator = new RibbonCommand("Federator", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Federator"), "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Federator.png", "pack://application:,,,/BoardUILibrary;component/BoardStyles/Common/Images/Federator.png", Localize.Me("Configure or run a Federator.")));
            }
        }

        /// <summary>
        /// 64/Layout.png fills both slots.
        /// </summary>
        public static RibbonCommand LayoutConfigurator
        {
            get
            {
                if (layoutConfigurator == null)
                {
                    layoutConfigurator = new RibbonCommand(
                      "LayoutConfigurator",
                      typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                      Localize.Me("Layout Configurator"),
                      IconsBaseDir + "64/Layout.png",
                      IconsBaseDir + "64/Layout.png",
                      Localize.Me("Configure a layout for the selected object.")
                    );
                }

                return layoutConfigurator;
            }
        }

        /// <summary>
        /// Uses the Config icons in a 32/16 pair; ConfigureATO reuses 32/Config.png as its second
        /// image.
        /// </summary>
        public static RibbonCommand OpenControlSettings
        {
            get
            {
                if (openControlSettings == null)
                {
                    openControlSettings = new RibbonCommand(
                      "OpenControlSettings",
                      typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                      Localize.Me("Advanced Settings"),
                      IconsBaseDir + "32/Config.png",
                      IconsBaseDir + "16/Config.png",
                      Localize.Me("Open the advanced setting for the selected object.")
                    );
                }
                return openControlSettings;
            }
        }

        /// <summary>
        /// 32/Print.png fills both slots; ApplicationCommands.Print uses the same file as its first
        /// image.
        /// </summary>
        public static RibbonCommand PrintScreen
        {
            get
            {
                return printScreen ?? (printScreen = new RibbonCommand("PrintScreen", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Print the screen"), IconsBaseDir + "32/Print.png", IconsBaseDir + "32/Print.png", Localize.Me("Print the current screen.")));
            }
        }

        /// <summary>
        /// The label and screen tip are the same untranslated-looking sentence passed through
        /// Localize.Me.
        /// </summary>
        public static RibbonCommand OpenSelectWindowForProcedures
        {
            get
            {
                return openSelectWindowForProcedures ?? (openSelectWindowForProcedures = new RibbonCommand("OpenSelectWindowForProcedures", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Open Select Window For Procedures"), IconsBaseDir + "32/Print.png", IconsBaseDir + "32/Print.png", Localize.Me("Open Select Window For Procedures")));
            }
        }

        /// <summary>
        /// Pairs 64/Execute.png with 32/Execute.png, one size step above the usual 32/16 pairing.
        /// </summary>
        public static RibbonCommand OpenScreenTriggers
        {
            get
            {
                if (openScreenTriggers == null)
                {
                    openScreenTriggers = new RibbonCommand(
                       "OpenScreenTriggers",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Open Screen Triggers"),
                       IconsBaseDir + "64/Execute.png",
                       IconsBaseDir + "32/Execute.png",
                       Localize.Me("Set the procedures to automatically run on screen opening or closing.")
                    );
                }
                return openScreenTriggers;
            }
        }

        /// <summary>
        /// Pairs the 64 and 32 folder DocumentEdit.png; 64/DocumentEdit.png is also the first image
        /// of EnableATO and ConfigureATO.
        /// </summary>
        public static RibbonCommand ChangeScreenAnnotation
        {
            get
            {
                if (changeScreenAnnotation == null)
                {
                    changeScreenAnnotation = new RibbonCommand(
                      "ChangeScreenAnnotation",
                      typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                      Localize.Me("Change Annotation"),
                      IconsBaseDir + "64/DocumentEdit.png",
                      IconsBaseDir + "32/DocumentEdit.png",
                      Localize.Me("Insert the annotations.")
                    );
                }
                return changeScreenAnnotation;
            }
        }

        /// <summary>
        /// Two-argument constructor with name and owner only.
        /// </summary>
        public static RibbonCommand RunDebugLayout
        {
            get
            {
                return runDebugLayout ?? (runDebugLayout = new RibbonCommand("RunDebugLayout", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon)));
            }
        }

        /// <summary>
        /// Two-argument constructor, like RunDebugLayout.
        /// </summary>
        public static RibbonCommand DebugProcedure
        {
            get
            {
                return debugProcedure ?? (debugProcedure = new RibbonCommand("DebugProcedure", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon)));
            }
        }

        /// <summary>
        /// Five-argument constructor with no screen tip; the first image is 64/DocumentEdit.png and
        /// the second is 32/DatasheetView.png.
        /// </summary>
        public static RibbonCommand EnableATO
        {
            get
            {
                if (enableATO == null)
                {
                    enableATO = new RibbonCommand(
                      "EnableATO",
                      typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                      Localize.Me("ATO Enabled"),
                      IconsBaseDir + "64/DocumentEdit.png",
                      IconsBaseDir + "32/DatasheetView.png"
                    );
                }
                return enableATO;
            }
        }

        /// <summary>
        /// Same shape as EnableATO, with 32/Config.png as the second image.
        /// </summary>
        public static RibbonCommand ConfigureATO
        {
            get
            {
                if (configureATO == null)
                {
                    configureATO = new RibbonCommand(
                      "ConfigureATO",
                      typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                      Localize.Me("Configure ATO"),
                      IconsBaseDir + "64/DocumentEdit.png",
                      IconsBaseDir + "32/Config.png"
                    );
                }
                return configureATO;
            }
        }

        /// <summary>
        /// Uses the 64 and 32 folder Photo.png, like ShowImagesCache.
        /// </summary>
        public static RibbonCommand ChangeScreenBackground
        {
            get
            {
                if (changeScreenBackground == null)
                {
                    changeScreenBackground = new RibbonCommand(
                       "ChangeScreenBackground",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Change Background"),
                       IconsBaseDir + "64/Photo.png",
                       IconsBaseDir + "32/Photo.png",
                       Localize.Me("Change the screen background.")
                    );
                }
                return changeScreenBackground;
            }
        }

        /// <summary>
        /// The command name carries a "Command" suffix ("ScreenDefaultBackgroundCommand"), unlike
        /// the property name.
        /// </summary>
        public static RibbonCommand ScreenDefaultBackground
        {
            get
            {
                return screenDefaultBackground ?? (screenDefaultBackground = new RibbonCommand("ScreenDefaultBackgroundCommand", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Screen Default Background")));
            }
        }

        /// <summary>
        /// Screen templates are labelled as masks; this command has no images, chosen through the
        /// ImageSource casts.
        /// </summary>
        public static RibbonCommand ScreenTemplateName
        {
            get
            {
                if (screenTemplateName == null)
                {
                    screenTemplateName = new RibbonCommand(
                       "ScreenTemplateName",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Mask Name"),
                       (ImageSource)null,
                       (ImageSource)null,
                       Localize.Me("Insert a name for this mask."));
                }
                return screenTemplateName;
            }
        }

        /// <summary>
        /// Uses ComponentPiece.png in a 64/16 pair, also used by GoToScreenTemplate.
        /// </summary>
        public static RibbonCommand ChangeScreenTemplate
        {
            get
            {
                return changeScreenTemplate ?? (changeScreenTemplate = new RibbonCommand("ChangeScreenTemplate", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Screen Mask"), IconsBaseDir + "64/ComponentPiece.png", IconsBaseDir + "16/ComponentPiece.png", Localize.Me("Change the mask applied to the current screen.")));
            }
        }

        /// <summary>
        /// 32/NewMask.png fills both slots.
        /// </summary>
        public static RibbonCommand NewScreenTemplate
        {
            get
            {
                if (newScreenTemplate == null)
                {
                    newScreenTemplate = new RibbonCommand(
                    "NewScreenTemplate", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("New Screen Mask"),
                    IconsBaseDir + "32/NewMask.png",
                    IconsBaseDir + "32/NewMask.png",
                    Localize.Me("Create a new screen mask."));
                }
                return newScreenTemplate;
            }
        }

        /// <summary>
        /// 16/SaveScreenAs.png fills both slots, the same file registered for
        /// ApplicationCommands.SaveAs.
        /// </summary>
        public static RibbonCommand SaveScreenTemplateAs
        {
            get
            {
                return saveScreenTemplateAs ?? (saveScreenTemplateAs = new RibbonCommand("SaveScreenTemplateAs", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Save Mask As"), IconsBaseDir + "16/SaveScreenAs.png", IconsBaseDir + "16/SaveScreenAs.png", Localize.Me("Save the current mask with a different name.")));
            }
        }

        /// <summary>
        /// Same ComponentPiece 64/16 pair as ChangeScreenTemplate.
        /// </summary>
        public static RibbonCommand GoToScreenTemplate
        {
            get
            {
                return goToScreenTemplate ?? (goToScreenTemplate = new RibbonCommand("GoToScreenTemplate", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Go To Screen Mask"), IconsBaseDir + "64/ComponentPiece.png", IconsBaseDir + "16/ComponentPiece.png", Localize.Me("Go to Screen Mask.")));
            }
        }

        /// <summary>
        /// 16/ComponentPiece.png fills both slots; the label text is kept exactly as written.
        /// </summary>
        public static RibbonCommand ScreenTemplatesManagement
        {
            get
            {
                return screenTemplatesManagement ?? (screenTemplatesManagement = new RibbonCommand("ScreenTemplatesManagement", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Availables screen mask"), IconsBaseDir + "16/ComponentPiece.png", IconsBaseDir + "16/ComponentPiece.png", Localize.Me("View the available masks and assign to screen.")));
            }
        }

        /// <summary>
        /// Its DeleteScreen icons are shared with RemoveTemplate.
        /// </summary>
        public static RibbonCommand RemoveScreen
        {
            get
            {
                return removeScreen ?? (removeScreen = new RibbonCommand("RemoveScreen", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Remove screen"), IconsBaseDir + "32/DeleteScreen.png", IconsBaseDir + "16/DeleteScreen.png", Localize.Me("Remove the current screen from capsule.")));
            }
        }

        /// <summary>
        /// 32/Print-Options.png fills both slots.
        /// </summary>
        public static RibbonCommand ReportOptions
        {
            get
            {
                return reportOptions ?? (reportOptions = new RibbonCommand("ReportOptions", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Report Options"), IconsBaseDir + "32/Print-Options.png", IconsBaseDir + "32/Print-Options.png", Localize.Me("Open the print options for the current screen.")));
            }
        }

        /// <summary>
        /// Same DeleteScreen icons as RemoveScreen; its screen tip refers to the current mask.
        /// </summary>
        public static RibbonCommand RemoveTemplate
        {
            get
            {
                if (removeTemplate == null)
                {
                    removeTemplate = new RibbonCommand(
                       "RemoveTemplate",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("Remove template"),
                       IconsBaseDir + "32/DeleteScreen.png",
                       IconsBaseDir + "16/DeleteScreen.png",
                       Localize.Me("Remove the current mask from capsule.")
                    );
                }
                return removeTemplate;
            }
        }

        /// <summary>
        /// Same label as RemoveTemplate but a separate command with ComponentPiece icons and no
        /// screen tip.
        /// </summary>
        public static RibbonCommand RemoveTemplateFromManager
        {
            get
            {
                return removeTemplateFromManager ?? (removeTemplateFromManager = new RibbonCommand("RemoveTemplateFromManager", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Remove template"), IconsBaseDir + "64/ComponentPiece.png", IconsBaseDir + "16/ComponentPiece.png"));
            }
        }

        /// <summary>
        /// Same label, icons and screen tip as ManualRefreshScreen, but no gesture; only
        /// ManualRefreshScreen is reached through F5.
        /// </summary>
        public static RibbonCommand RefreshScreen
        {
            get
            {
                if (refreshScreen == null)
                {
                    refreshScreen = new RibbonCommand(
                       "RefreshScreen", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Refresh Screen"),
                        IconsBaseDir + "32/Refresh.png",
                        IconsBaseDir + "16/Refresh.png",
                        Localize.Me("Refresh the screen and execute all layouts."));
                }
                return refreshScreen;
            }
        }

        /// <summary>
        /// Visually identical to RefreshScreen; the F5 gesture added at creation is what sets it
        /// apart.
        /// </summary>
        public static RibbonCommand ManualRefreshScreen
        {
            get
            {
                if (manualRefreshScreen == null)
                {
                    manualRefreshScreen = new RibbonCommand(
                       "ManualRefreshScreen", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Refresh Screen"),
                       IconsBaseDir + "32/Refresh.png",
                       IconsBaseDir + "16/Refresh.png",
                       Localize.Me("Refresh the screen and execute all layouts."));
                    // F5 is attached only here, inside the null branch, so it lands once on the
                    // cached instance.
                    manualRefreshScreen.InputGestures.Add(new KeyGesture(Key.F5));
                }
                return manualRefreshScreen;
            }
        }

        /// <summary>
        /// Five-argument constructor with the Refresh icons and no screen tip.
        /// </summary>
        public static RibbonCommand RefreshDataReadProtocols
        {
            get
            {
                if (refreshDataReadProtocols == null)
                {
                    refreshDataReadProtocols = new RibbonCommand(
                    "RefreshDataReadProtocols",
                    typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                    Localize.Me("Refresh DataRead Protocols"),
                    IconsBaseDir + "32/Refresh.png",
                    IconsBaseDir + "16/Refresh.png");
                }
                return refreshDataReadProtocols;
            }
        }

        /// <summary>
        /// Two-argument constructor with no label, images or screen tip.
        /// </summary>
        public static RibbonCommand RefreshDBVerify
        {
            get
            {
                if (refreshDBVerify == null)
                {
                    refreshDBVerify = new RibbonCommand(
                       "RefreshDBVerify",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon));
                }
                return refreshDBVerify;
            }
        }

        /// <summary>
        /// Five-argument constructor using the ImageSource overload with both images null and no
        /// screen tip.
        /// </summary>
        public static RibbonCommand ShowNotification
        {
            get
            {
                return showNotification ?? (showNotification = new RibbonCommand("ShowNotification", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Notification"), (ImageSource)null, (ImageSource)null));
            }
        }

        /// <summary>
        /// Uses 32/Undo.png and 16/Undo.png from IconsBaseDir, unlike UndoDataEntry, whose small
        /// icon comes from Images/Ribbon.
        /// </summary>
        public static RibbonCommand SaveUndoDataEntry
        {
            get
            {
                return saveUndoDataEntry ?? (saveUndoDataEntry = new RibbonCommand("SaveUndoDataEntry", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Save/Undo DataEntry"), IconsBaseDir + "32/Undo.png", IconsBaseDir + "16/Undo.png", Localize.Me("Enable Save/Undo in DataEntry.")));
            }
        }

        /// <summary>
        /// Label only, through the three-argument constructor.
        /// </summary>
        public static RibbonCommand DataEntrySimulation
        {
            get
            {
                return dataEntrySimulation ?? (dataEntrySimulation = new RibbonCommand("DataEntrySimulation", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("DataEntry Simulation")));
            }
        }

        /// <summary>
        /// The command name is "RefreshDataEntry" while the property is RefreshAllOnDataEntry.
        /// </summary>
        public static RibbonCommand RefreshAllOnDataEntry
        {
            get
            {
                if (refreshAllOnDataEntry == null)
                {
                    refreshAllOnDataEntry = new RibbonCommand("RefreshDataEntry", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Refresh on DataEntry"), IconsBaseDir + "32/Refresh.png", IconsBaseDir + "16/Refresh.png", Localize.Me("Refresh on DataEntry."));
                }
                return refreshAllOnDataEntry;
            }
        }

        /// <summary>
        /// 32/License.png fills both slots.
        /// </summary>
        public static RibbonCommand ViewLicense
        {
            get
            {
                if (viewLicense == null)
                {
                    viewLicense = new RibbonCommand(
                        "ViewLicense", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("License"),
                        IconsBaseDir + "32/License.png",
                        IconsBaseDir + "32/License.png",
                        Localize.Me("View the details of your licence.")
                    );
                }

                return viewLicense;
            }
        }

        /// <summary>
        /// Labelled "Statistics", with 32/Stats.png in both slots.
        /// </summary>
        public static RibbonCommand ServerStats
        {
            get
            {
                if (serverStats == null)
                {
                    serverStats = new RibbonCommand(
                       "ServerStats", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Statistics"),
                        IconsBaseDir + "32/Stats.png",
                        IconsBaseDir + "32/Stats.png",
                        Localize.Me("Show the statistics from user interaction with Board Databases.")
                    );
                }

                return serverStats;
            }
        }

        /// <summary>
        /// Labelled "Messaging", with 32/Mail-Send.png in both slots.
        /// </summary>
        public static RibbonCommand SendMessageToClients
        {
            get
            {
                if (sendMessageToClients == null)
                {
                    sendMessageToClients = new RibbonCommand(
                       "SendMessageToClients", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Messaging"),
                        IconsBaseDir + "32/Mail-Send.png",
                        IconsBaseDir + "32/Mail-Send.png",
                        Localize.Me("Send a message to all the connected clients.")
                    );
                }

                return sendMessageToClients;
            }
        }

        /// <summary>
        /// The label is the raw name string, not passed through Localize.Me as most labels here
        /// are.
        /// </summary>
        public static RibbonCommand OpenProcedureRunningWindow
        {
            get
            {
                return openProcedureRunningWindow ?? (openProcedureRunningWindow = new RibbonCommand("OpenProcedureRunningWindow", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), "OpenProcedureRunningWindow"));
            }
        }

        /// <summary>
        /// 32/Key.png fills both slots.
        /// </summary>
        public static RibbonCommand ChangePassword
        {
            get
            {
                if (changePassword == null)
                {
                    changePassword = new RibbonCommand(
                       "ChangePassword", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Change Password"),
                        IconsBaseDir + "32/Key.png",
                        IconsBaseDir + "32/Key.png",
                        Localize.Me("Change the password.")
                    );
                }

                return changePassword;
            }
        }

        /// <summary>
        /// Labelled "Change database", a different command from ChangeDb, whose label is
        /// "Database".
        /// </summary>
        public static RibbonCommand RenameCapsuleDB
        {
            get
            {
                if (renameCapsuleDB == null)
                {
                    renameCapsuleDB = new RibbonCommand(
                       "RenameCapsuleDB", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Change database"),
                        IconsBaseDir + "32/Database-Edit.png",
                        IconsBaseDir + "32/Database-Edit.png",
                        Localize.Me("Change the database name in the capsule: all the screens will use the new database you will specify.")
                    );
                }

                return renameCapsuleDB;
            }
        }

        /// <summary>
        /// 32/View-Hide.png fills both slots.
        /// </summary>
        public static RibbonCommand HideScreenList
        {
            get
            {
                if (hideScreenList == null)
                {
                    hideScreenList = new RibbonCommand(
                        "HideScreenList",
                        typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                        Localize.Me("Hide Screen List"),
                        IconsBaseDir + "32/View-Hide.png",
                        IconsBaseDir + "32/View-Hide.png",
                        Localize.Me("Hide the screen list from the Menu, while in runtime mode.")
                    );
                }

                return hideScreenList;
            }
        }

        /// <summary>
        /// The first image is null and only 16/ConfiguratoreMenu.png is supplied;
        /// NewScreenWithParameters uses the same arrangement.
        /// </summary>
        public static RibbonCommand ConfigureSiteMap
        {
            get
            {
                return configureSiteMap ?? (configureSiteMap = new RibbonCommand("ConfigureSiteMap", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Configure Capsule SiteMap"), null, IconsBaseDir + "16/ConfiguratoreMenu.png", Localize.Me("Configure the Capsule SiteMap.")));
            }
        }

        /// <summary>
        /// The first image is null and the second is an empty string.
        /// </summary>
        public static RibbonCommand ConfigureCapsuleTileProperties
        {
            get
            {
                return configureCapsuleTileProperties ?? (configureCapsuleTileProperties = new RibbonCommand("ConfigureCapsuleTileProperties", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Capsule Web Tile"), null, "", Localize.Me("Configure Capsule Web Tile.")));
            }
        }

        /// <summary>
        /// Same image arrangement as ConfigureSiteMap.
        /// </summary>
        public static RibbonCommand NewScreenWithParameters
        {
            get
            {
                if (newScreenWithParameters == null)
                {
                    newScreenWithParameters = new RibbonCommand(
                        "NewScreenWithParameters", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Configure siteMap"),
                        null,
                        IconsBaseDir + "16/ConfiguratoreMenu.png",
                        Localize.Me("Hide the screen list from the Menu, while in runtime mode.")
                    );
                }

                return newScreenWithParameters;
            }
        }

        /// <summary>
        /// Block-form lazy getter around the two-argument constructor: name and owner only.
        /// </summary>
        public static RibbonCommand SaveSlidingMenuConfigurations
        {
            get
            {
                if (saveSlidingMenuConfigurations == null)
                {
                    saveSlidingMenuConfigurations = new RibbonCommand(
                     "SaveSlidingMenuConfigurations", typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon));
                }
                return saveSlidingMenuConfigurations;

            }
        }

        /// <summary>
        /// Two-argument constructor with name and owner only; OpenDefaultBlackBoard below has a
        /// label, image and gesture.
        /// </summary>
        public static RibbonCommand OpenBlackBoard
        {
            get
            {
                return openBlackBoard ?? (openBlackBoard = new RibbonCommand("OpenBlackBoard", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon)));
            }
        }

        /// <summary>
        /// Labelled "PinBoard". The trailing bare null compiles because the preceding path string
        /// already selects the string overload. Shift+F2 is added at creation.
        /// </summary>
        public static RibbonCommand OpenDefaultBlackBoard
        {
            get
            {
                if (openDefaultBlackBoard == null)
                {
                    openDefaultBlackBoard = new RibbonCommand(
                       "OpenDefaultBlackBoard",
                       typeof(ActiproSoftware.Windows.Controls.Ribbon.Ribbon),
                       Localize.Me("PinBoard"),
                       IconsBaseDir + "32/Pinboard.png",
                       null
                    );
                    // Shift+F2 differs from QuickNewScreen's plain F2 only by the modifier.
                    openDefaultBlackBoard.InputGestures.Add(new KeyGesture(Key.F2, ModifierKeys.Shift));
                }
                return openDefaultBlackBoard;
            }
        }

        /// <summary>
        /// The first image is 32/Worksheet-Options.png and the second a bare null, which the
        /// preceding string resolves to the string overload.
        /// </summary>
        public static RibbonCommand SetupServerLogging
        {
            get
            {
                return setupServerLogging ?? (setupServerLogging = new RibbonCommand("SetupServerLogging", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Configure Server Logging"), IconsBaseDir + "32/Worksheet-Options.png", null));
            }
        }

        /// <summary>
        /// Label only, through the three-argument constructor.
        /// </summary>
        public static RibbonCommand DenySelectOnScreen
        {
            get
            {
                return denySelectOnScreen ?? (denySelectOnScreen = new RibbonCommand("DenySelectOnScreen", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Deny Select")));
            }
        }

        /// <summary>
        /// The backing field is _denyLayoutConfigurationOnScreen (Configuration) while the property
        /// and command name say Configurator.
        /// </summary>
        public static RibbonCommand DenyLayoutConfiguratorOnScreen
        {
            get
            {
                return _denyLayoutConfigurationOnScreen ?? (_denyLayoutConfigurationOnScreen = new RibbonCommand("DenyLayoutConfiguratorOnScreen", typeof (ActiproSoftware.Windows.Controls.Ribbon.Ribbon), Localize.Me("Deny Layout Config")));
            }
        }
        #endregion
    }

    #endregion
}
