/*
 * Tests of the Valet import flow, covering delimited text, Excel workbooks, ODBC statements and
 * connector queries. ProcessDataModelStep reads a source into column parameters and values, and
 * BuildModel turns them into a ValetModel. The model can then be edited and blended into a
 * database held by BoardServerInterface. Most tests first load a fresh database with LoadShop or
 * LoadEmpty, then use Read and Built to run the read and build steps through a ClientValetService
 * whose callbacks go to the server. Assertions cover detected types, match percentages, relations,
 * alerts, and the members and cube sums after a blend.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using BoardClientLibrary.Valet;
using BoardServerInterface;
using BoardSharedStructures;
using ValetSharedStructures.TYPES_VLT;
using Xunit;
using Server = BoardServerInterface.BoardServerInterface;

namespace BoardClientLibrary.Tests
{
    public class ValetTests
    {
        private const string Db = "Shop";

        /// <summary>
        /// Semicolon-separated rows: codes P1 and P2 exist in the shop database, P4 does not.
        /// Bread/P1 appears twice, and there are two months.
        /// </summary>
        private const string Sales = "Product;Product name;Category;Month;Amount;Sales\n"
                                   + "P1;Bread;FOOD;Jan 2020;10.5;1\n"
                                   + "P2;Milk;FOOD;Jan 2020;3;2\n"
                                   + "P4;Saw;TOOL;Feb 2020;7;3\n"
                                   + "P1;Bread;FOOD;Feb 2020;2;4\n";

        /// <summary>
        /// Four rows over three stores. S1 appears twice (revenue 10.5 and 12) and North twice
        /// (quantity 4 and 7), which gives the sums checked by the blend tests.
        /// </summary>
        private const string Stores = "Store;Region;Date;Qty;Revenue\n"
                                    + "S1;North;2021-03-01;4;10.5\n"
                                    + "S2;South;2021-03-02;3;8\n"
                                    + "S3;South;2021-03-15;2;5\n"
                                    + "S1;North;2021-03-15;7;12\n";

        /// <summary>
        /// The Valet service of the client program, whose server steps go to the Board server.
        /// </summary>
        private class ClientValetService : ValetService
        {
            /// <summary>
            /// Every server response passed to the dictionary check callback, so a test can count
            /// how many times a blend reported back.
            /// </summary>
            public readonly List<ServerResponse> Responses = new List<ServerResponse>();

            public ClientValetService()
            {
                ValetUploadAndDetectCallback = Server.ValetUploadAndDetect;
                ValetDetectRemoteFileCallback = Server.ValetDetectRemoteFile;
                ValetSqltoCsvCallback = Server.ValetSqltoCsv;
                DetectAndRenewCallback = Server.ValetDetectAndRenew;
                ValetBlendCallback = Server.ValetBlend;
                // Only this callback stays on the client and records the response instead of
                // calling the server.
                CheckServerResponseForDdCallback = (db, response) => Responses.Add(response);
                SaveProtocolCallBack = Server.ValetSaveProtocol;
                BoardConnectorGetQueriesCallback = Server.BoardConnectorGetQueries;
                ExecuteQueryCallback = Server.ExecuteQuery;
            }
        }

        /// <summary>
        /// Loads the "Shop" database afresh: Category over Product, and the cube Sales.
        /// </summary>
        private static DataDictionary LoadShop()
        {
            var dd = new DataDictionary();
            var category = new Entity { Idx = 1, Extended = "Category", CoreEntity = new CoreEntity { Description = "Category" } };
            var product = new Entity { Idx = 2, Extended = "Product", CoreEntity = new CoreEntity { Description = "Product" } };
            // Both directions of the link are set: Category is the more aggregate parent and
            // Product the child.
            category.LessAggregate.Add(product);
            product.MoreAggregate.Add(category);
            dd.Entities.Add(1, category);
            dd.Entities.Add(2, product);
            dd.Cubes.Add(new Cube { Extended = "Sales" });
            // Category holds FOOD and TOOL, and Product holds P1, P2 and P3. P4 in the sales file
            // is therefore a new member. The blend tests see their changes in the returned
            // dictionary itself, through its Cubes and entities.
            Server.Load(new ServerDatabase(Db, dd)
                .AddElement(1, 1, "FOOD", "Food").AddElement(1, 2, "TOOL", "Tools")
                .AddElement(2, 1, "P1", "Bread").AddElement(2, 2, "P2", "Milk").AddElement(2, 3, "P3", "Hammer"));
            return dd;
        }

        /// <summary>
        /// Loads the database afresh, empty.
        /// </summary>
        private static ServerDatabase LoadEmpty()
        {
            var database = new ServerDatabase(Db, new DataDictionary());
            Server.Load(database);
            return database;
        }

        /// <summary>
        /// The value of a cube at a member of an entity, by their names and the member's code.
        /// </summary>
        private static double? CubeValue(ServerDatabase database, string cube, string entity, string code)
        {
            // Single throws unless exactly one entity has this name and exactly one of its members
            // has this code.
            int idx = database.DataDictionary.Entities.Values.Single(e => e.Extended == entity).Idx;
            // Sums the cube at one (entity, element) pair with no further selections, so it totals
            // every row loaded for that member.
            return database.Sum(cube, new[] { (idx, database.GetElements(idx).Single(e => e.Code == code).Idx) }, new UserSelection[0]);
        }

        private static string WriteFile(string name, string text, Encoding encoding = null)
        {
            // Every file goes under a ValetTests folder in the temp path, and a later call with
            // the same name overwrites it. UTF-8 is used unless another encoding is given.
            string path = Path.Combine(Path.GetTempPath(), "ValetTests", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, encoding ?? Encoding.UTF8);
            return path;
        }

        private static ValetClass Read(ValetModel model)
        {
            string filename = null;
            bool cleanFile = false;
            // No connector adapter factory is passed, and the filename and cleanFile results are
            // discarded.
            return new ClientValetService().ProcessDataModelStep(model, null, ref filename, ref cleanFile);
        }

        private static ValetModel Built(bool flat = false, string text = Sales)
        {
            var model = new ValetModel { SelectedDatabase = Db, FileName = WriteFile("sales.csv", text), FlatMode = flat };
            // Reading must come first: BuildModel takes the ValetClass that the read returns.
            model.BuildModel(Read(model));
            return model;
        }

        private static ValetColumn Column(ValetModel model, string name)
        {
            return model.Columns.Single(c => c.SourceName == name);
        }

        [Fact]
        public void ALocalFileIsReadIntoColumnsWithTheirTypesValuesAndMatches()
        {
            LoadShop();
            var model = new ValetModel { SelectedDatabase = Db, FileName = WriteFile("sales.csv", Sales) };
            string filename = null;
            bool cleanFile = false;

            ValetClass valet = new ClientValetService().ProcessDataModelStep(model, null, ref filename, ref cleanFile);

            // For a local text file, the filename handed back is the model's own file.
            Assert.Equal(model.FileName, filename);
            var cols = valet.Params.ColsParams.Values.ToList();
            Assert.Equal(new[] { "Product", "Product name", "Category", "Month", "Amount", "Sales" }, cols.Select(c => c.SourceName));
            Assert.Equal(new[] { ColTypeEnum.Entity, ColTypeEnum.Collateral, ColTypeEnum.Entity, ColTypeEnum.Entity, ColTypeEnum.Cube, ColTypeEnum.Cube }, cols.Select(c => c.ColType).ToArray());
            // Worked number: the file holds Product codes P1, P2 and P4, and the database holds
            // P1, P2 and P3. Two of the three codes match, which gives 66. Both FOOD and TOOL
            // match, giving 100.
            Assert.Equal(new short[] { 66, 0, 100, 0, 0, 0 }, cols.Select(c => c.MatchPct));
            Assert.Equal("Month", cols[3].BoardName);
            // Month values "Jan 2020" and "Feb 2020" come back as year-month codes such as
            // "202001".
            Assert.Equal(new[] { "202001", "202001", "202002", "202002" }, valet.Values[3]);
            // Product name points to column 0 as its code column, and Product points to column 1
            // as its description.
            Assert.Equal(new[] { 0, 1 }, new[] { cols[1].ColIDcode, cols[0].ColIDdesc });
            Assert.Equal(3, valet.Params.Rmax);
        }

        [Fact]
        public void RelationsJoinOnlyNeighbouringLevelsAndDatesBecomeDayCodes()
        {
            LoadShop();

            var model = Built(text: "City;Region;Country;Day\nMilano;North;IT;2020-01-15\nTorino;North;IT;2020-01-16\n"
                                  + "Roma;Centre;IT;2020-01-15\nLyon;Rhone;FR;2020-01-16\nMilano;North;IT;2020-01-16\n");

            // The City, Region and Country columns give only Region over City and Country over
            // Region, with no Country over City pair.
            Assert.Equal(new[] { "Region>City", "Country>Region" }, model.RelationshipPairs.Select(p => p.Parent.BoardName + ">" + p.Child.BoardName));
            Assert.Equal("Day", Column(model, "Day").BoardName);
            // The second data row's date 2020-01-16 is expected as the day code "20200116".
            Assert.Equal("20200116", model.DataPreview.Rows[1]["Day"]);
        }

        [Fact]
        public void TheModelGetsColumnsPreviewCountAlertsAndRelationships()
        {
            LoadShop();

            var model = Built();

            Assert.Equal(6, model.Columns.Count());
            Assert.Equal(4, model.RecordCount);
            Assert.Empty(model.Alerts);
            Assert.Equal(4, model.DataPreview.Rows.Count);
            Assert.Equal("Saw", model.DataPreview.Rows[2]["Product name"]);
            // Amount is a new cube and Sales matches the existing one; both are listed in column
            // order.
            Assert.Equal(new[] { "Amount", "Sales" }, model.Cubes.Select(c => c.BoardName));
            var root = Assert.Single(model.RelationshipsHierarchy);
            Assert.True(root.IsRoot);
            Assert.Equal("Category", root.BoardName);
            Assert.Equal("Product", Assert.Single(root.Children).BoardName);
            var pair = Assert.Single(model.RelationshipPairs);
            Assert.True(pair.Active);
            Assert.Equal(new[] { "Category", "Product" }, new[] { pair.Parent.BoardName, pair.Child.BoardName });
        }

        [Fact]
        public void EditedColumnsAndRelationsAreDetectedAgain()
        {
            LoadShop();
            var model = Built();
            Column(model, "Month").BoardName = "Period";
            Column(model, "Sales").Include = false;
            model.RelationshipPairs[0].Active = false;

            // DetectRenew runs detection again; the asserts check that the user's rename,
            // exclusion and inactive relation survive it.
            new ClientValetService().DetectRenew(model);

            Assert.Equal("Period", Column(model, "Month").BoardName);
            Assert.False(Column(model, "Sales").Include);
            Assert.False(model.RelationshipPairs.Single().Active);
            Assert.Empty(model.Alerts);
        }

        [Fact]
        public void ACollateralIsMarkedAsTheDescriptionOfItsCodeColumn()
        {
            LoadShop();
            // The extra row puts Bread under both P1 and P3, and the test expects Product name to
            // be detected as an Entity rather than a Collateral.
            var model = Built(text: Sales + "P3;Bread;TOOL;Feb 2020;1;5\n");
            var name = Column(model, "Product name");
            var product = Column(model, "Product");
            Assert.Equal(ColTypeEnum.Entity, name.Type);
            name.Type = ColTypeEnum.Collateral;
            var changes = new Dictionary<int, ValetColumn>();

            // The SetCollateral calls only record pending changes in the dictionary;
            // ManageCollateralChanges then applies them to the columns.
            model.SetCollateral(name, product, changes, CollateralActionType.ColIdCodeEditAction);
            model.SetCollateral(name, name, changes, CollateralActionType.IncludeAction);
            model.ManageCollateralChanges(changes);

            // After the changes, Product has its own ID as code column and Product name as its
            // description. The collateral column itself is excluded.
            Assert.Equal(new[] { product.ID, name.ID }, new[] { product.ColIdCode, product.ColIdDesc });
            Assert.False(name.Include);
        }

        [Fact]
        public void ACollateralTurnedBackIntoAnEntityLeavesItsCodeColumnWithoutDescription()
        {
            LoadShop();
            var model = Built();
            var name = Column(model, "Product name");
            var product = Column(model, "Product");
            var changes = new Dictionary<int, ValetColumn>();

            model.SetCollateral(name, name, changes, CollateralActionType.ColumnTypeAction);
            model.SetCollateral(name, product, changes, CollateralActionType.ColIdCodeCleanAction);
            model.ManageCollateralChanges(changes);

            // Turned back into an entity, Product name becomes its own code column with no
            // description, and Product's description link is cleared to 0.
            Assert.Equal(new[] { name.ID, 0 }, new[] { name.ColIdCode, name.ColIdDesc });
            Assert.Equal(ColTypeEnum.Entity, name.Type);
            Assert.Equal(0, product.ColIdDesc);
            Assert.True(product.Include);
        }

        [Fact]
        public void EachActionOnACollateralGoesOnItsCodeColumnsPendingChange()
        {
            LoadShop();
            var model = Built();
            var name = Column(model, "Product name");
            var product = Column(model, "Product");
            var changes = new Dictionary<int, ValetColumn>();

            // A single call with All records every collateral action at once, with the same
            // outcome on Product as the separate calls.
            model.SetCollateral(name, product, changes, CollateralActionType.All);
            model.ManageCollateralChanges(changes);

            Assert.Equal(new[] { product.ID, name.ID }, new[] { product.ColIdCode, product.ColIdDesc });
            Assert.True(product.Include);
        }

        [Fact]
        public void ChangesToAColumnNoLongerInTheModelAreSkipped()
        {
            LoadShop();
            var model = Built();
            // Key 99 is not a column ID of this model, so the pending change must be ignored
            // rather than applied.
            var changes = new Dictionary<int, ValetColumn> { { 99, Column(model, "Product") } };

            model.ManageCollateralChanges(changes);

            Assert.Equal("Product", Column(model, "Product").BoardName);
        }

        [Fact]
        public void NewAndMergedCubesAndEntitiesArePreviewedAndCounted()
        {
            var dd = LoadShop();
            var model = Built();

            // Sales already exists in the loaded dictionary and is Merged; Amount is New.
            Assert.Equal(new[] { MergeTypeEnum.New, MergeTypeEnum.Merged }, model.GetCubeList(dd).Select(c => c.MergeType).ToArray());
            Assert.Equal(new[] { "Amount", "Sales" }, model.GetNewAndMergedCubes(dd).Select(c => c.CubeName));
            var entities = model.GetNewAndMergedEntities(dd);
            Assert.Equal(new[] { "Product", "Category", "Month" }, entities.Select(e => e.EntityName));
            Assert.Equal(new[] { MergeTypeEnum.Merged, MergeTypeEnum.Merged, MergeTypeEnum.New }, entities.Select(e => e.MergeType).ToArray());
            var summary = new ClientValetService().ManageNewAndMergedCounts(model, dd);
            // Counts: one merged cube (Sales), one new cube (Amount), two merged entities
            // (Product, Category), one new entity (Month) and one new relationship.
            Assert.Equal(new[] { 1, 1, 2, 1, 1 }, new[] { summary.MergedCubesCount, summary.NewCubesCount, summary.MergedEntitiesCount, summary.NewEntitiesCount, summary.NewRelationshipsCount });
        }

        [Fact]
        public void TheEntityTreeMergesTheRelationsIntoTheDataDictionaryTree()
        {
            var dd = LoadShop();

            var tree = Built().GetEntitiesTree(dd).Cast<EntityTreeItem>().ToList();

            var category = Assert.Single(tree);
            // The tree's single root is the dictionary's own Category entity.
            Assert.Equal(new[] { "Category", "Merged" }, new[] { category.EntityName, category.MergeType.ToString() });
            Assert.Equal(dd.Entities[1], category.Entity);
            var added = (EntityTreeItem)category.Children.Last();
            Assert.Equal(new[] { "Product", "Merged" }, new[] { added.EntityName, added.MergeType.ToString() });
        }

        [Fact]
        public void WithoutRelationsEachEntityIsARootOfTheTree()
        {
            var dd = LoadShop();

            // In flat mode there are no relations, so each entity sits at the top level in column
            // order.
            var tree = Built(flat: true).GetEntitiesTree(dd).Cast<EntityTreeItem>().ToList();

            Assert.Equal(new[] { "Product", "Category", "Month" }, tree.Select(e => e.EntityName));
            Assert.Equal(new[] { MergeTypeEnum.Merged, MergeTypeEnum.Merged, MergeTypeEnum.New }, tree.Select(e => e.MergeType).ToArray());
        }

        [Fact]
        public void ABlendGoesIntoTheDatabaseAndItsProtocolIsSaved()
        {
            var dd = LoadShop();
            var model = Built();
            var service = new ClientValetService();

            // Blending first and then saving the protocol under a name writes a .vlt file into the
            // server's Valet folder for the database.
            Assert.True(service.Blend(model, false));
            Assert.True(service.SaveProtocol(Db, "Monthly sales"));

            // The dictionary check callback is expected to run once per blend.
            Assert.Single(service.Responses);
            var month = dd.Entities.Values.Single(e => e.Extended == "Month");
            Assert.Equal(new[] { "202001", "202002" }, Server.RetrieveElements(Db, new BoardServerInterface.ServerActions.RetrieveElementsParams(month.Idx, null, 0, 0), dd).Elements.Select(e => e.Code));
            var products = Server.RetrieveElements(Db, new BoardServerInterface.ServerActions.RetrieveElementsParams(2, null, 0, 0), dd).Elements;
            Assert.Equal("Saw", products.Single(e => e.Code == "P4").Description);
            // P4/Saw is added to P1, P2 and P3. A non-replacing blend keeps P3 even though the
            // file lacks it.
            Assert.Equal(4, products.Count);
            // The new cube Amount is appended after the existing Sales.
            Assert.Equal(new[] { "Sales", "Amount" }, dd.Cubes.Select(c => c.Extended));
            Assert.True(File.Exists(Path.Combine(Server.ValetFolder, Db, "Monthly sales.vlt")));
            // Once blended, Month exists in the dictionary and counts as Merged for a later model.
            Assert.Equal(MergeTypeEnum.Merged, model.GetNewAndMergedEntities(dd).Single(e => e.EntityName == "Month").MergeType);
        }

        [Fact]
        public void ABlendLoadsTheCubeValuesOfEachRowAtItsMembers()
        {
            var database = LoadEmpty();

            Assert.True(new ClientValetService().Blend(Built(text: Stores), false));

            // Worked sums from the Stores rows: S1 revenue is 10.5 + 12 = 22.5, and North quantity
            // is 4 + 7 = 11.
            Assert.Equal(22.5, CubeValue(database, "Revenue", "Store", "S1"));
            Assert.Equal(11, CubeValue(database, "Qty", "Region", "North"));
        }

        [Fact]
        public void InItalianTheDatesOfASqlSourceAndDecimalCommasAreDetectedAndBlended()
        {
            var database = LoadEmpty();
            var deliveries = new DataTable("Deliveries");
            deliveries.Columns.Add("Store");
            deliveries.Columns.Add("Date", typeof(DateTime));
            deliveries.Rows.Add("S1", new DateTime(2021, 3, 1));
            deliveries.Rows.Add("S2", new DateTime(2021, 3, 15));
            Server.LoadOdbcTable("StoresOdbc", deliveries);

            "it-IT".CreateCultureRunner().DisposeAndExecute(() =>
            {
                var sql = new ValetModel { SelectedDatabase = Db, ConnectionString = "StoresOdbc", Statement = "SELECT * FROM Deliveries" };
                sql.BuildModel(Read(sql));
                Assert.True(new ClientValetService().Blend(sql, false));
                Assert.True(new ClientValetService().Blend(Built(text: "Store;Margin\nS1;10,5\nS2;2\n"), false));
            });

            int day = database.DataDictionary.Entities.Values.Single(e => e.Extended == "Day").Idx;
            // The ODBC DateTime values become day codes in the Day entity.
            Assert.Equal(new[] { "20210301", "20210315" }, database.GetElements(day).Select(e => e.Code));
            Assert.Equal(10.5, CubeValue(database, "Margin", "Store", "S1"));
        }

        [Fact]
        public void AReplacingBlendKeepsOnlyTheMembersOfTheSource()
        {
            var dd = LoadShop();

            // The replacing blend leaves only the members present in the file, so P3 is removed.
            Assert.True(new ClientValetService().Blend(Built(), true));

            var products = Server.RetrieveElements(Db, new BoardServerInterface.ServerActions.RetrieveElementsParams(2, null, 0, 0), dd).Elements;
            Assert.Equal(new[] { "P1", "P2", "P4" }, products.Select(e => e.Code));

            var database = LoadEmpty();
            Assert.True(new ClientValetService().Blend(Built(text: Stores), false));
            // After replacing with a file where S1 has revenue 1, the S1 total is 1 and not 22.5 +
            // 1.
            Assert.True(new ClientValetService().Blend(Built(text: "Store;Revenue\nS1;1\nS4;2\n"), true));
            Assert.Equal(1, CubeValue(database, "Revenue", "Store", "S1"));
        }

        [Fact]
        public void ABlendWithWarningsIsRefused()
        {
            var dd = LoadShop();
            var model = Built();
            // Category holds text such as FOOD, so typing it as a cube raises the alert checked
            // below.
            Column(model, "Category").Type = ColTypeEnum.Cube;

            Assert.False(new ClientValetService().Blend(model, false));

            Assert.Equal("The column 'Category' does not hold numbers: it cannot be a cube.", Assert.Single(model.Alerts));
            // The refused blend leaves the dictionary with only its original Sales cube.
            Assert.Single(dd.Cubes);
        }

        [Fact]
        public void ABlendWhoseCheckFailsIsNotRun()
        {
            var dd = LoadShop();
            var model = Built();
            // Removing the Sales column's parameters from the server-side valet makes the blend
            // throw before anything is written, so no cube is added.
            model.ServerValet.Params.ColsParams.Remove(Column(model, "Sales").ID);

            Assert.Throws<KeyNotFoundException>(() => new ClientValetService().Blend(model, false));

            Assert.Single(dd.Cubes);
        }

        [Fact]
        public void ASqlStatementIsTurnedIntoAServerFileAndDetected()
        {
            LoadShop();
            var orders = new DataTable("Orders");
            orders.Columns.Add("Product");
            orders.Columns.Add("Quantity", typeof(int));
            orders.Columns.Add("Note");
            orders.Rows.Add("P1", 4, "x");
            orders.Rows.Add("P3", 2, "y");
            Server.LoadOdbcTable("ShopOdbc", orders);
            var model = new ValetModel { SelectedDatabase = Db, ConnectionString = "ShopOdbc", Statement = "SELECT Product, Quantity FROM Orders" };

            var valet = Read(model);

            // An SQL source is exported to a server file named after the table and read as a
            // remote file.
            Assert.True(model.IsRemoteFile);
            Assert.Equal("Orders.csv", model.FileName);
            Assert.Equal(new[] { "Product", "Quantity" }, valet.Params.ColsParams.Values.Select(c => c.SourceName));
            // Only the selected columns are read. Product codes P1 and P3 both exist, giving 100,
            // and Quantity values come back as text.
            Assert.Equal(new short[] { 100, 0 }, valet.Params.ColsParams.Values.Select(c => c.MatchPct));
            Assert.Equal(new[] { "4", "2" }, valet.Values[1]);
        }

        [Fact]
        public void AConnectorQueryIsRunThroughTheClientsAdapterAndDetected()
        {
            LoadShop();
            var rows = new DataTable();
            rows.Columns.Add("Category");
            rows.Columns.Add("Note");
            rows.Columns.Add("Budget", typeof(double));
            rows.Rows.Add("FOOD", "12\" loaves", 1.5);
            rows.Rows.Add("TOOL", "a \"b\"", 2.0);
            Server.LoadConnectorQuery(Db, new BoardConnectorQuery { Name = "Budgets", Connection = new BoardConnectorConnection() }, rows);
            var model = new ValetModel { SelectedDatabase = Db, BoardConnectorQuery = new BoardConnectorQuery { Name = "Budgets" } };
            string filename = null;
            bool cleanFile = false;

            // Here the adapter factory is supplied, and the query is run through the adapter it
            // returns.
            var valet = new ClientValetService().ProcessDataModelStep(model, q => new BoardConnectorAdapter(), ref filename, ref cleanFile);

            Assert.Equal(new[] { "Category", "Note", "Budget" }, valet.Params.ColsParams.Values.Select(c => c.BoardName));
            Assert.Equal(new short[] { 100, 0, 0 }, valet.Params.ColsParams.Values.Select(c => c.MatchPct));
            // Embedded double quotes survive unchanged, and the double 2.0 comes back as "2".
            Assert.Equal(new[] { "12\" loaves", "a \"b\"" }, valet.Values[1]);
            Assert.Equal(new[] { "1.5", "2" }, valet.Values[2]);
        }

        [Theory]
        [InlineData("logo.xml", "<logo><image/></logo>", "utf-8")]
        [InlineData("sales.txt", Sales, "no-such-encoding")]
        public void AFileThatIsNotASupportedFormatIsRefused(string name, string text, string encoding)
        {
            LoadShop();
            var model = new ValetModel { SelectedDatabase = Db, FileName = WriteFile(name, text), Encoding = encoding };

            // Both an XML file and an unknown encoding name end in this exception type carrying
            // the unsupported-format message.
            var error = Assert.Throws<NullReferenceException>(() => Read(model));

            Assert.Equal(string.Format("The file \"{0}\" does not appear to be in a supported format", model.FileName), error.Message);
        }

        [Fact]
        public void AModelWithoutDatabaseReadsNothing()
        {
            // Without SelectedDatabase the read returns null.
            Assert.Null(Read(new ValetModel { FileName = WriteFile("sales.csv", Sales) }));
        }

        [Fact]
        public void TheFileIsReadInItsEncodingWithQuotedFieldsAndShortLinesLeftOut()
        {
            LoadShop();
            // Tab-separated text in ISO-8859-1. A tab inside quotes stays in the field, and
            // doubled quotes become one quote. The Roma line has only two fields.
            var text = "City\tNote\tAmount\nMilano\t\"a\tb\"\t1\nCittà\t\"say \"\"hi\"\"\"\t2\nRoma\t3\n";
            var model = new ValetModel { SelectedDatabase = Db, FileName = WriteFile("cities.txt", text, Encoding.GetEncoding("iso-8859-1")), Encoding = "iso-8859-1" };

            model.BuildModel(Read(model));

            Assert.Equal(new object[] { "Città", "say \"hi\"", "2" }, model.DataPreview.Rows[1].ItemArray);
            Assert.Equal("a\tb", model.DataPreview.Rows[0]["Note"]);
            // The short fourth line is left out, so only two records remain, and a single alert
            // names it.
            Assert.Equal(2, model.RecordCount);
            Assert.Equal("cities.txt: line 4 has 2 fields instead of 3; it is left out.", Assert.Single(model.Alerts));
        }

        [Fact]
        public void AnExcelFileIsReadThroughATextFileOfItsFirstSheet()
        {
            LoadShop();
            var path = Path.Combine(Path.GetTempPath(), "ValetTests", "sales.xls");
            var excel = new Microsoft.Office.Interop.Excel.Application();
            var workbook = excel.Workbooks.Add();
            Microsoft.Office.Interop.Excel.Worksheet sheet = workbook.Worksheets[1];
            // The table is written at B2:C4, not at A1. The header is still found as the first
            // line of the exported text.
            sheet.Range[sheet.Cells[2, 2], sheet.Cells[4, 3]].Value2 = new object[,] { { "Product", "Amount" }, { "P1", 10.5 }, { "P2", 3 } };
            workbook.SaveAs(path, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal);
            var model = new ValetModel { SelectedDatabase = Db, FileName = path };
            string filename = null;
            bool cleanFile = false;

            var valet = new ClientValetService().ProcessDataModelStep(model, null, ref filename, ref cleanFile);

            // An Excel source sets cleanFile and hands back a tab-separated temporary file named
            // after the workbook with a ".csv~" suffix, placed in the temp path.
            Assert.True(cleanFile);
            Assert.Equal(Path.Combine(Path.GetTempPath(), "sales.csv~"), filename);
            Assert.Equal("Product\tAmount", File.ReadLines(filename).First());
            Assert.Equal(new[] { ColTypeEnum.Entity, ColTypeEnum.Cube }, valet.Params.ColsParams.Values.Select(c => c.ColType).ToArray());
            Assert.Equal(new[] { "10.5", "3" }, valet.Values[1]);
        }

        [Fact]
        public void AWorkbookThatCannotBeOpenedLeavesNoExcelRunning()
        {
            LoadShop();
            int running = OfficeStandIns.ExcelApplication.Running;

            // The running count of Excel applications is compared before and after a read of a
            // missing workbook fails with FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => Read(new ValetModel { SelectedDatabase = Db, FileName = Path.Combine(Path.GetTempPath(), "missing.xls") }));

            Assert.Equal(running, OfficeStandIns.ExcelApplication.Running);
        }

        [Fact]
        public void TheDateColumnOfAWorkbookIsTheDayEntity()
        {
            LoadShop();
            var path = Path.Combine(Path.GetTempPath(), "ValetTests", "deliveries.xls");
            var workbook = new Microsoft.Office.Interop.Excel.Application().Workbooks.Add();
            Microsoft.Office.Interop.Excel.Worksheet sheet = workbook.Worksheets[1];
            sheet.Range[sheet.Cells[1, 1], sheet.Cells[3, 2]].Value2 = new object[,] { { "Store", "Date" }, { "S1", new DateTime(2021, 3, 1) }, { "S2", new DateTime(2021, 3, 15) } };
            workbook.SaveAs(path, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal);

            var valet = Read(new ValetModel { SelectedDatabase = Db, FileName = path });

            Assert.Equal("Day", valet.Params.ColsParams[1].BoardName);
            // The DateTime cells of the second column come back as day codes, and the column is
            // named Day.
            Assert.Equal(new[] { "20210301", "20210315" }, valet.Values[1]);
        }
    }
}
