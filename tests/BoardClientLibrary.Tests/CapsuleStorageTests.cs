/*
 * Tests that capsules, and the procedures, screens, media, print templates and tile properties
 * they hold, are written to a local zip file or to the server and read back, and that database
 * renames reach each place where the tests store a database name. Each test instance makes its own
 * folder under the temp path. The constructor points the static server folder at a "server"
 * subfolder there and clears the faulted state on the shared BoardContext, so no test sees
 * another's server files or fault. LocalCapsule makes a zip holding only the capsule entry, which
 * later steps add to or rewrite, and ReadCapsule reads that entry back. NewProcedure builds a
 * procedure with one actions group, which can hold a security-critical step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using BoardBaseClasses;
using BoardCapsuleManager;
using BoardSharedStructures;
using BoardUtilities;
using Procedures;
using Procedures.Action;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class CapsuleStorageTests
    {
        /// <summary>
        /// A new GUID-named folder for each instance; xUnit builds one instance per test, so each
        /// test gets its own local capsules and server folder.
        /// </summary>
        private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public CapsuleStorageTests()
        {
            // Folder is static, so it must be set again before every test touches the server;
            // otherwise the previous test's folder would stay in use.
            BoardServerInterface.BoardServerInterface.Folder = Path.Combine(root, "server");
            // DatabasesAreNotRenamedInFaultedState sets this shared flag to true, so every test
            // starts by clearing it.
            BoardContext.Current.IsFaultedState = false;
        }

        /// <summary>
        /// A TestAction with nothing added, used where a step only needs a database name and a
        /// security flag.
        /// </summary>
        private class Action : TestAction
        {
        }

        /// <summary>
        /// A local capsule file holding only its Capsule.bcps entry.
        /// </summary>
        private Capsule LocalCapsule()
        {
            var cps = new Capsule { Path = Path.Combine(root, "Demo.cpsx"), Location = LocationEnum.Local };
            using (var stream = SerializationHelper.SerializeCapsuleToStream(cps))
            {
                stream.Position = 0;
                // The zip at cps.Path gets one entry, Capsule.bcps, holding the capsule itself;
                // the tests below write their procedures, screens and media into this same file.
                Zipper.WriteInZip(stream, cps.Path, "Capsule.bcps", true);
            }
            return cps;
        }

        private static Capsule ReadCapsule(string path)
        {
            using (var stream = Zipper.ReadFromZip(path, "Capsule.bcps"))
            {
                return SerializationHelper.DeserializeCapsuleFromStream(stream);
            }
        }

        /// <summary>
        /// The group is added even when it stays empty, so ObservableDataModel[0] always exists for
        /// tests that add steps to it.
        /// </summary>
        private static Procedure NewProcedure(string name, string description, string db, ProcedureType type, bool securityCritical = false)
        {
            var procedure = new Procedure { Name = name, Description = description, DefaultDatabase = db, ProcedureType = type };
            var group = new ActionsGroup();
            if (securityCritical)
            {
                group.ObservableCollection.Add(new Action { DatabaseName = db, IsSecurityCritical = true });
            }
            procedure.AdvancedObservableDataModel.ObservableDataModel.Add(group);
            return procedure;
        }

        [Fact]
        public void DatabasesAreRenamedInTheProceduresOfALocalCapsule()
        {
            var cps = LocalCapsule();
            // The procedure file is saved first, and the capsule is then listed and written again,
            // because the zip still holds the capsule entry from LocalCapsule, which has no
            // procedures.
            ProcedureManager.Save(NewProcedure("Load", "Load data", "Sales & Co", ProcedureType.Capsule), cps, null);
            cps.ProceduresList.Add(new CoreProcedure("Load", "Load data", "Sales & Co", ProcedureType.Capsule));
            using (var stream = SerializationHelper.SerializeCapsuleToStream(cps))
            {
                stream.Position = 0;
                Zipper.WriteInZip(stream, cps.Path, "Capsule.bcps", true);
            }

            // Both copies of the name must change: the capsule's procedure list (read from the
            // zip) and the procedure file itself (read through LoadProcedure).
            CapsuleManager.RenameCapsuleDatabases(cps, new List<RenameDatabaseName> { new RenameDatabaseName { OldDbName = "Sales & Co", NewDbName = "Budget" } });

            Assert.Equal("Budget", ReadCapsule(cps.Path).ProceduresList.Single().DefaultDatabase);
            var loaded = CapsuleManager.LoadProcedure(cps, new CoreProcedure("Load", "Load data", null, ProcedureType.Capsule));
            Assert.Equal("Budget", loaded.First.DefaultDatabase);
        }

        [Theory]
        [InlineData(LocationEnum.Local)]
        [InlineData(LocationEnum.Server)]
        public void RenamingDatabasesLeavesScreensAndProceduresOfTheSameNameAndFindsAccentedNames(LocationEnum location)
        {
            // A server capsule needs only a relative path and a location; its screen and capsule
            // go through BoardServerInterface, under the folder set in the constructor.
            var cps = location == LocationEnum.Local ? LocalCapsule() : new Capsule { Path = @"Finance\Rename.cpsx", Location = LocationEnum.Server };
            // {0} fills the screen's DefaultDatabase and {1} the x:Key of its selections list;
            // ScreenName is also "Budget", a database name that is renamed, but it must stay as it
            // is.
            const string screen = "<Screen ScreenName=\"Budget\" DefaultDatabase=\"{0}\" xmlns=\"clr-namespace:BoardSharedStructures;assembly=BoardClientLibrary\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"><Screen.Filters><ClientFilters><ClientFilters.Selections>"
                + "<scg:List x:TypeArguments=\"UserSelection\" x:Key=\"{1}\" xmlns:scg=\"clr-namespace:System.Collections.Generic;assembly=mscorlib\" /></ClientFilters.Selections></ClientFilters></Screen.Filters></Screen>";
            var screenGuid = Guid.NewGuid();
            // the procedure's name and database are one string, which its file writes once
            var procedure = NewProcedure("Café", null, "Café", ProcedureType.Capsule);
            cps.ProceduresList.Add(new CoreProcedure("Café", null, "Café", ProcedureType.Capsule));
            // The serialized text is passed here, while other tests pass null.
            ProcedureManager.Save(procedure, cps, SerializationHelper.SerializeProcedureToString(procedure));
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(string.Format(screen, "Café", "Budget"))))
            using (var capsule = SerializationHelper.SerializeCapsuleToStream(cps))
            {
                capsule.Position = 0;
                // The same screen and capsule are stored in the zip for a local capsule and on the
                // server for a server one, so one rename call is checked on both stores.
                if (location == LocationEnum.Local)
                {
                    Zipper.WriteInZip(stream, cps.Path, screenGuid + ".bscr", true);
                    Zipper.WriteInZip(capsule, cps.Path, "Capsule.bcps", true);
                }
                else
                {
                    BoardServerInterface.BoardServerInterface.SaveScreen(screenGuid, stream, cps.Path);
                    BoardServerInterface.BoardServerInterface.SaveCapsule(cps);
                }
            }

            // Budget becomes Plan and Café becomes Crème. The expected screen therefore has
            // DefaultDatabase "Crème" and x:Key "Plan", but ScreenName stays "Budget", and the
            // procedure keeps its name "Café" while its database becomes "Crème".
            CapsuleManager.RenameCapsuleDatabases(cps, new List<RenameDatabaseName> { new RenameDatabaseName { OldDbName = "Budget", NewDbName = "Plan" }, new RenameDatabaseName { OldDbName = "Café", NewDbName = "Crème" } });

            DateTime saved;
            // The screen is read back from the store it was written to; the save time given by
            // GetScreen is not checked.
            string renamed = SerializationHelper.FromStreamToString(location == LocationEnum.Local ? Zipper.ReadFromZip(cps.Path, screenGuid + ".bscr") : BoardServerInterface.BoardServerInterface.GetScreen(cps.Path, screenGuid, out saved));
            Assert.Equal(string.Format(screen, "Crème", "Plan"), renamed);
            var loaded = CapsuleManager.LoadProcedure(cps, new CoreProcedure("Café", null, null, ProcedureType.Capsule)).First;
            Assert.Equal(new[] { "Café", "Crème" }, new[] { loaded.Name, loaded.DefaultDatabase });
        }

        [Fact]
        public void ACapsuleReadsBackWithAllItHoldsButNotWithATypeBoardDoesNotWrite()
        {
            var cps = new Capsule { Name = "Demo", SystemVersion = new Version(10, 2), HomeScreen = Guid.NewGuid() };
            cps.ScreenList.Add(cps.HomeScreen, "Home");
            cps.TemplatesMapping.Add(cps.HomeScreen, Guid.NewGuid());
            cps.ProceduresList.Add(new CoreProcedure("Load", "Load data", "Sales", ProcedureType.Capsule));
            cps.MediaMetaData.Add(Guid.NewGuid(), new MediaMetaData("logo.png"));
            cps.PrintTemplateList.Add(Guid.NewGuid(), new PrintTemplateData(new TemplatePageContent(), new List<TemplateCellContent> { new TemplateCellContent { CellTextContent = "@Title" } }));
            cps.SiteMapDefinition.Children.Add(new ScreenMenuNode { ScreenGuid = cps.HomeScreen, Name = "Home" });
            cps.ScreenTilesConfiguration.Configurations.Add(cps.HomeScreen, "wide");

            Capsule readBack;
            using (var stream = SerializationHelper.SerializeCapsuleToStream(cps))
            {
                readBack = SerializationHelper.DeserializeCapsuleFromStream(stream);
            }
            // Each kind of content the capsule holds is checked once: screen name, version,
            // procedure description, media file name, template cell text, site-map node name and
            // tile configuration.
            Assert.Equal(new object[] { "Home", new Version(10, 2), "Load data", "logo.png", "@Title", "Home", "wide" }, new object[] { readBack.ScreenList[cps.HomeScreen], readBack.SystemVersion, readBack.ProceduresList.Single().Description,
                readBack.MediaMetaData.Values.Single().FileName, readBack.PrintTemplateList.Values.Single().TemplateCells.Single().CellTextContent, readBack.SiteMapDefinition.Children.Single().Name, readBack.ScreenTilesConfiguration.Configurations[cps.HomeScreen] });

            // The tile configuration now holds a StringBuilder instead of a string. Writing still
            // succeeds, but reading it back must throw SerializationException.
            cps.ScreenTilesConfiguration.Configurations[cps.HomeScreen] = new System.Text.StringBuilder("wide");
            using (var stream = SerializationHelper.SerializeCapsuleToStream(cps))
            {
                Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SerializationHelper.DeserializeCapsuleFromStream(stream));
            }
        }

        [Fact]
        public void DatabasesAreNotRenamedInFaultedState()
        {
            var cps = LocalCapsule();
            // The flag is set after LocalCapsule has run, so only the rename meets the faulted
            // state; the constructor clears the flag for the next test.
            BoardContext.Current.IsFaultedState = true;

            Assert.Throws<BoardClientException>(() => CapsuleManager.RenameCapsuleDatabases(cps, new List<RenameDatabaseName> { new RenameDatabaseName { OldDbName = "A", NewDbName = "B" } }));
        }

        [Theory]
        [InlineData(@"Finance\Budget\Demo.cpsx", TSECURITYACCESS.WRITE, true)]
        [InlineData(@"Finance\Demo.cpsx", TSECURITYACCESS.WRITE, false)]
        [InlineData(@"Finance\Demo.cpsx", TSECURITYACCESS.READ, true)]
        [InlineData(@"Sales\Demo.cpsx", TSECURITYACCESS.READ, false)]
        public void TheRightsOfTheNearestFolderGrantAccessToAServerCapsule(string path, TSECURITYACCESS access, bool granted)
        {
            // Finance grants READ only and Finance\Budget grants READ and WRITE.
            // Finance\Budget\Demo.cpsx takes the nearer Budget rights, so WRITE is granted.
            // Finance\Demo.cpsx takes Finance's rights, so WRITE is refused and READ is granted.
            // Sales has no entry, so even READ is refused.
            var rights = new Dictionary<string, TSECURITYACCESS> { { "Finance", TSECURITYACCESS.READ }, { @"Finance\Budget", TSECURITYACCESS.READ | TSECURITYACCESS.WRITE } };

            Assert.Equal(granted, BoardCapsuleManager.BoardCapsuleManager.RequestPermission(path, rights, access, false));
        }

        [Theory]
        [InlineData(LocationEnum.Local)]
        [InlineData(LocationEnum.Server)]
        public void TilePropertiesAreWrittenAndReadBack(LocationEnum location)
        {
            string path = location == LocationEnum.Local ? Path.Combine(root, "Tiles.cpsx") : @"Finance\Tiles.cpsx";
            // A capsule with no saved tile properties gives null, not an empty object.
            Assert.Null(CapsuleManager.GetCapsuleTileProperties(location, path));

            CapsuleManager.SaveCapsuleTileProperties(location, path, new CapsuleTileProperties { Title = "Finance", PreviewImage = new byte[] { 1, 2 } });

            var properties = CapsuleManager.GetCapsuleTileProperties(location, path);
            Assert.Equal("Finance", properties.Title);
            Assert.Equal(new byte[] { 1, 2 }, properties.PreviewImage);
        }

        [Fact]
        public void ACapsuleProcedureIsSavedLoadedAndDeleted()
        {
            var cps = LocalCapsule();
            cps.ProceduresList.Add(new CoreProcedure("Load", "Load data", "Sales", ProcedureType.Capsule));
            ProcedureManager.Save(NewProcedure("Load", "Load data", "Sales", ProcedureType.Capsule), cps, null);

            var core = new CoreProcedure("Load", null, null, ProcedureType.Capsule);
            var loaded = CapsuleManager.LoadProcedure(cps, core);
            Assert.Equal(new[] { "Load", "Load data", "Sales" }, new[] { loaded.First.Name, loaded.First.Description, loaded.First.DefaultDatabase });
            // For a capsule procedure, the zip entry name joins the name and the description with
            // "#!!#" under Procedures/.
            Assert.Equal("Procedures/Load#!!#Load data.bpr", ProcedureManager.GetProcedurePath(cps, core));

            ProcedureManager.DeleteFromCapsule(cps, core);
            Assert.Throws<EntryNotFoundException>(() => Zipper.ReadFromZip(cps.Path, "Procedures/Load#!!#Load data.bpr"));
            // After deletion the zip entry is gone, and loading the same procedure gives null
            // rather than throwing.
            Assert.Null(CapsuleManager.LoadProcedure(cps, core));
        }

        [Fact]
        public void ADatabaseProcedureIsSavedLoadedAndDeletedOnTheServer()
        {
            var cps = LocalCapsule();
            var procedure = NewProcedure("Close", "Close month", "Sales", ProcedureType.Database);

            // A Database-type procedure goes to the server under its database, listed as
            // name#!!#description, and never enters the capsule's procedure list.
            var core = CapsuleManager.SaveProcedure(cps, procedure, SerializationHelper.SerializeProcedureToString(procedure));

            Assert.Equal(new List<string> { "Close#!!#Close month" }, BoardServerInterface.BoardServerInterface.GetDatabaseProcedures("Sales"));
            Assert.Empty(cps.ProceduresList);
            // Loading a database procedure needs the database on the CoreProcedure ("Sales" here),
            // while a capsule procedure is looked up with a null database.
            Assert.Equal("Close month", CapsuleManager.LoadProcedure(cps, new CoreProcedure("Close", null, "Sales", ProcedureType.Database)).First.Description);

            CapsuleManager.DeleteProcedure(cps, core);
            Assert.Empty(BoardServerInterface.BoardServerInterface.GetDatabaseProcedures("Sales"));
        }

        [Fact]
        public void AProcedureKeepsItsStepsInALocalCapsuleAndOnTheServer()
        {
            var cps = LocalCapsule();
            var procedure = NewProcedure("Load", "Load data", "Sales", ProcedureType.Capsule);
            procedure.AdvancedObservableDataModel.ObservableDataModel[0].ObservableCollection.Add(new TestAction { Name = "load", DatabaseName = "Sales" });
            procedure.AdvancedObservableDataModel.ObservableDataModel[0].ObservableCollection.Add(new TestAction { Name = "calc", DatabaseName = "Sales" });
            procedure.AdvancedObservableDataModel.ObservableDataModel.Add(new ActionsGroup { ObservableCollection = { new TestAction { Name = "mail", DatabaseName = "Sales" } } });
            // Flattens every group in order, so the check covers the order of steps inside a group
            // and across groups: load and calc in the first group, mail in the second.
            Func<Procedure, IEnumerable<string>> steps = p => p.AdvancedObservableDataModel.ObservableDataModel.SelectMany(g => g.ObservableCollection).Select(a => a.Name);

            cps.ProceduresList.Add(new CoreProcedure("Load", "Load data", "Sales", ProcedureType.Capsule));
            ProcedureManager.Save(procedure, cps, null);
            Assert.Equal(new[] { "load", "calc", "mail" }, steps(CapsuleManager.LoadProcedure(cps, new CoreProcedure("Load", null, null, ProcedureType.Capsule)).First));

            // The same procedure is saved again as a database procedure, to check that its steps
            // survive the server store too.
            procedure.ProcedureType = ProcedureType.Database;
            CapsuleManager.SaveProcedure(cps, procedure, SerializationHelper.SerializeProcedureToString(procedure));
            Assert.Equal(new[] { "load", "calc", "mail" }, steps(CapsuleManager.LoadProcedure(cps, new CoreProcedure("Load", null, "Sales", ProcedureType.Database)).First));
        }

        [Fact]
        public void AProcedureWithAStepHoldingATypeBoardDoesNotWriteIsNotRead()
        {
            var procedure = NewProcedure("Load", "Load data", "Sales", ProcedureType.Capsule);
            // A step whose Note holds a StringBuilder is written without error, but reading it
            // back must throw SerializationException.
            procedure.AdvancedObservableDataModel.ObservableDataModel[0].ObservableCollection.Add(new TestAction { Name = "load", Note = new System.Text.StringBuilder("Sales") });

            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SerializationHelper.DeserializeProcedureFromString(SerializationHelper.SerializeProcedureToString(procedure)));
        }

        [Fact]
        public void TheDatabaseProcedureOfAnActionLayoutIsLoaded()
        {
            var procedure = NewProcedure("Refresh", "Refresh data", "Sales", ProcedureType.Database);
            // A database procedure is saved with no capsule at all.
            CapsuleManager.SaveProcedure(null, procedure, SerializationHelper.SerializeProcedureToString(procedure));

            // The procedure is found in the database's list by its description and database.
            var core = LayoutUtilities.GetCoreProcedure(BoardServerInterface.BoardServerInterface.GetDatabaseProcedures("Sales"), "Refresh data", "Sales");

            // It loads through a different, new local capsule, since a database procedure does not
            // depend on the capsule it was saved with.
            Assert.Equal("Refresh data", CapsuleManager.LoadProcedure(LocalCapsule(), core).First.Description);
        }

        [Fact]
        public void ASecurityCriticalProcedureIsRefusedInALocalCapsuleOnly()
        {
            var cps = LocalCapsule();

            // A local capsule refuses a procedure with a security-critical step and throws
            // BoardClientException.
            Assert.Throws<BoardClientException>(() => CapsuleManager.SaveProcedure(cps, NewProcedure("Mail", "Mail", "Sales", ProcedureType.Capsule, true), null));

            cps.Location = LocationEnum.Server;
            cps.Path = @"Finance\Demo.cpsx";
            var procedure = NewProcedure("Mail", "Mail", "Sales", ProcedureType.Capsule, true);
            // After switching to a server capsule, the same kind of procedure is saved and the
            // given text is stored unchanged.
            ProcedureManager.Save(procedure, cps, "<procedure/>");
            // Name and description are both "Mail", and the entry name holds it only once:
            // Procedures/Mail.bpr, unlike Procedures/Load#!!#Load data.bpr for a name that differs
            // from its description.
            Assert.Equal("<procedure/>", BoardServerInterface.BoardServerInterface.LoadCapsuleProcedure(cps.Path, "Procedures/Mail.bpr"));
        }

        [Fact]
        public void ACentralProcedureTakesTheDatabaseOfItsHeader()
        {
            var procedure = NewProcedure("Load", "Load", "Sales", ProcedureType.Database);
            procedure.AdvancedObservableDataModel.ObservableDataModel[0].ObservableCollection.Add(new Action { DatabaseName = "Sales" });

            // With a Capsule-type header, the procedure keeps its own default database, "Sales".
            CapsuleManager.CheckDatabaseProcedure(null, new CoreProcedure("Load", "Load", "Budget", ProcedureType.Capsule), procedure);
            Assert.Equal("Sales", procedure.DefaultDatabase);

            // With a Database-type header, the header's database "Budget" replaces both the
            // procedure's default database and the database of its step.
            CapsuleManager.CheckDatabaseProcedure(null, new CoreProcedure("Load", "Load", "Budget", ProcedureType.Database), procedure);
            Assert.Equal("Budget", procedure.DefaultDatabase);
            Assert.Equal("Budget", procedure.AdvancedObservableDataModel.ObservableDataModel[0].ObservableCollection[0].DatabaseName);
        }

        [Fact]
        public void MediaIsExtractedToTheTempFolderAndDeleted()
        {
            var cps = LocalCapsule();
            var guid = Guid.NewGuid();
            string image = Path.Combine(root, "logo.png");
            File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71 });
            using (var stream = SerializationHelper.SerializeMediaFileToStream(image))
            {
                // The media file is serialized into the zip as Media\{guid}.bmf, and its metadata
                // is added to the capsule separately.
                Zipper.WriteInZip(stream, cps.Path, @"Media\" + guid + ".bmf", true);
            }
            cps.MediaMetaData.Add(guid, new MediaMetaData("logo.png"));

            CapsuleManager.GetMedia(cps, guid);
            // GetMedia writes the media's bytes unchanged to TMP_MEDIA_DIRECTORY followed by the
            // GUID.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + guid));

            // Deleting removes both the metadata entry and the zip entry.
            MediaMetaDataManager.DeleteMedia(cps, guid);
            Assert.Empty(cps.MediaMetaData);
            Assert.Throws<EntryNotFoundException>(() => Zipper.ReadFromZip(cps.Path, @"Media\" + guid + ".bmf"));
        }

        [Fact]
        public void PrintTemplatesAreAddedUpdatedAndDeleted()
        {
            var cps = new Capsule();
            // The empty template is added and becomes cps.SelectedPrintTemplate, which is read
            // back on the next line.
            PrintTemplateManager.CreateEmptyPrintTemplate(cps);

            var empty = PrintTemplateManager.GetPrintTemplate(cps, cps.SelectedPrintTemplate);
            // Six cells: @Title in the first (Header_Left), @PageNumber in the sixth
            // (Footer_Right), and empty text in between.
            Assert.Equal(new[] { "@Title", "", "", "", "", "@PageNumber" }, empty.TemplateCells.Select(c => c.CellTextContent));
            Assert.Equal(TemplateCellPositionEnum.Header_Left, empty.TemplateCells[0].TemplateCellPosition);
            Assert.Equal(TemplateCellPositionEnum.Footer_Right, empty.TemplateCells[5].TemplateCellPosition);

            var guid = Guid.NewGuid();
            PrintTemplateManager.AddPrintTemplate(cps, new TemplatePageContent(), new List<TemplateCellContent>(), guid);
            var cells = new List<TemplateCellContent> { new TemplateCellContent { CellTextContent = "Budget" } };
            PrintTemplateManager.UpdatePrintTemplate(cps, new TemplatePageContent(), cells, guid);
            // Updating stores the given cell list itself, not a copy, which Assert.Same checks.
            Assert.Same(cells, PrintTemplateManager.GetPrintTemplate(cps, guid).TemplateCells);

            PrintTemplateManager.DeletePrintTemplate(cps, guid);
            Assert.Null(PrintTemplateManager.GetPrintTemplate(cps, guid));
            // Adding under the GUID of a template that already exists throws ArgumentException.
            Assert.Throws<ArgumentException>(() => PrintTemplateManager.AddPrintTemplate(cps, null, null, cps.SelectedPrintTemplate));
        }

        [Fact]
        public void TheBuiltInTileIconsAreListed()
        {
            // Guid.Empty is passed as the argument, and the test checks only the form of the icon
            // URI, not which icon comes back.
            string icon = TileIconUtils.GetRandomIcon(Guid.Empty);

            Assert.StartsWith("pack://application:,,,/BoardClientLibrary;component/resources/defaulttileicons/", icon);
            Assert.EndsWith("white.png", icon);
            Assert.True(TileIconUtils.ImageExists(icon));
            // Icons come in colour variants named in the file name: a blue one exists next to each
            // white one, and a red one does not.
            Assert.True(TileIconUtils.ImageExists(icon.Replace("white", "blue")));
            Assert.False(TileIconUtils.ImageExists(icon.Replace("white", "red")));
        }

        [Fact]
        public void TheFancyWindowBannersAreBuiltIn()
        {
            // BoardClientLibrary.g is where WPF compiles an assembly's resources, keyed by
            // lower-case relative paths.
            var resources = new ResourceManager("BoardClientLibrary.g", typeof(TileIconUtils).Assembly);

            Assert.NotNull(resources.GetObject("fancywindow/bannerhorizontal.png"));
            Assert.NotNull(resources.GetObject("fancywindow/bannerhorizontalgrayscale.png"));
        }
    }
}
