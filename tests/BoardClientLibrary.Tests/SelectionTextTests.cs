/*
 * Checks that @Selection_Ex tokens are parsed from text, that FlowDocument XAML is converted to
 * HTML, and that the layout analysis uses the given trace entities, using the Sales data.
 */
using System;
using System.Collections.Generic;
using BoardSharedStructures;
using HTMLConverter;
using Xunit;
using static BoardClientLibrary.Tests.SalesDatabase;

namespace BoardClientLibrary.Tests
{
    public class SelectionTextTests
    {
        [Fact]
        public void ASelectionExTokenIsReadWithItsOptions()
        {
            // Options are separated by semicolons; the bare Range flag sets IsRange, and a token
            // without Layout or Block is not a layout or block selection.
            var parser = SelectionExParser.TryParseString("Sales of @Selection_Ex(Entity=Customer; Interval=Last; Limit=3; Display=Code; Range) today");

            Assert.Equal(new object[] { "Customer", IntervalTypes.Last, 3, CodeDesc.Code, true, false },
                new object[] { parser.EntityName, parser.Interval, parser.Limit, parser.DisplayValue, parser.IsRange, parser.IsLayoutOrBlockSelection });
            // The whole token, options included, is replaced by the given text, and the
            // surrounding words stay.
            Assert.Equal("Sales of C0001 today", parser.GetReplaceString("Sales of @Selection_Ex(Entity=Customer; Interval=Last; Limit=3; Display=Code; Range) today", "C0001"));
        }

        [Fact]
        public void ABlockSelectionNeedsItsLayoutAndMissingOptionsComeFromTheDefaults()
        {
            // Built with LimitedDefaultConfigurations, the options left out default to Limit 10,
            // Interval All, Display None and an empty entity name.
            var block = new SelectionExParser("@Selection_Ex(Layout=Sales;Block=Budget)", SelectionExParser.LimitedDefaultConfigurations);
            var blockAlone = SelectionExParser.TryParseString("@selection_ex(Block=Budget)");

            Assert.True(block.IsLayoutOrBlockSelection && block.IsAValidBlockSelection);
            Assert.Equal(new object[] { "Sales", "Budget", 10, IntervalTypes.All, CodeDesc.None, false, string.Empty },
                new object[] { block.LayoutName, block.BlockName, block.Limit, block.Interval, block.DisplayValue, block.HasEntityName, block.EntityName });
            // Block without Layout is neither a layout nor a valid block selection. TryParseString
            // also accepts the lower-case token name and leaves Limit at int.MaxValue.
            Assert.False(blockAlone.IsLayoutOrBlockSelection || blockAlone.IsAValidBlockSelection);
            Assert.Equal(int.MaxValue, blockAlone.Limit);
        }

        [Theory]
        [InlineData("@Selection")]
        [InlineData("no token")]
        [InlineData("@Selection_Ex(Colour=Red)")]
        [InlineData("@Selection_Ex(Interval=Middle)")]
        [InlineData("@Selection_Ex(Limit=many)")]
        [InlineData(null)]
        public void TextWithoutAValidSelectionExTokenHasNoParser(string text)
        {
            // A bare @Selection, text with no token, an unknown option, an unknown interval, a
            // non-numeric limit or null all give no parser and count as invalid.
            Assert.Null(SelectionExParser.TryParseString(text));
            Assert.False(SelectionExParser.IsAValidSelectionExString(text));
        }

        [Fact]
        public void AFlowDocumentsXamlBecomesHtml()
        {
            const string xaml = "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" FontFamily=\"Segoe UI\">" +
                "<Paragraph TextAlignment=\"Center\" Margin=\"1,2,3,4\"><Run FontWeight=\"Bold\" Foreground=\"#FFFF0000\">Sales</Run><LineBreak /><Hyperlink NavigateUri=\"http://board.com\">site</Hyperlink></Paragraph>" +
                "<List MarkerStyle=\"Decimal\"><ListItem><Paragraph Background=\"#00FFFFFF\">one</Paragraph></ListItem></List>" +
                "<Table><TableRowGroup><TableRow><TableCell ColumnSpan=\"2\" BorderThickness=\"1\"><Paragraph>cell</Paragraph></TableCell></TableRow></TableRowGroup></Table>" +
                "<BlockUIContainer><Button /></BlockUIContainer></FlowDocument>";

            // With false the body carries the font and white-space:pre-wrap. The margin 1,2,3,4,
            // given as left, top, right, bottom, becomes CSS top, right, bottom, left: 2px 3px 4px
            // 1px. The alpha of #FFFF0000 is dropped, a zero-alpha background turns transparent,
            // and the BlockUIContainer leaves nothing.
            Assert.Equal("<html><body style=\"font-family:Segoe UI;white-space:pre-wrap;\">" +
                "<p style=\"text-align:center;margin:2px 3px 4px 1px;\"><span style=\"font-weight:bold;color:#FF0000;\">Sales</span><br /><a href=\"http://board.com\">site</a></p>" +
                "<ol><li><p style=\"background-color:transparent;\">one</p></li></ol>" +
                "<table><tbody><tr><td style=\"border-width:1px;border-style:solid;\" colspan=\"2\"><p>cell</p></td></tr></tbody></table></body></html>",
                HtmlFromXamlConverter.ConvertXamlToHtml(xaml, false));
            // With true the body has no style, and the double space in the text stays as it is.
            Assert.Equal("<html><body><p>a  b</p></body></html>", HtmlFromXamlConverter.ConvertXamlToHtml("<FlowDocument><Paragraph>a  b</Paragraph></FlowDocument>", true));
        }

        [Fact]
        public void ALineHeightThatIsNotANumberIsLeftOutOfTheHtml()
        {
            const string xaml = "<FlowDocument><Section LineHeight=\"Auto\" FontSize=\"12\"><Paragraph>a</Paragraph></Section>" +
                "<Section LineHeight=\"16.5\"><Paragraph>b</Paragraph></Section></FlowDocument>";

            // The non-numeric LineHeight Auto is dropped while the FontSize of the same Section is
            // kept; 16.5 is written in px.
            Assert.Equal("<html><body><div style=\"font-size:12px;\"><p>a</p></div><div style=\"line-height:16.5px;\"><p>b</p></div></body></html>",
                HtmlFromXamlConverter.ConvertXamlToHtml(xaml, true));
        }

        [Fact]
        public void TracesFixTheEntitiesOfACubeForTheLayoutAnalysis()
        {
            var id = Guid.NewGuid();
            var layout = new CoreLayout { DatabaseName = Name, ByRowIdx = { Month } };
            layout.Blocks.Add(id, new InfocubeBlock { ID = id, Cube = new Cube { Entities = { Month, Category } } });

            // The cube uses Month and Category with Month on rows. With no trace entities Logic is
            // true; with Product given, it is false.
            Assert.True(LayoutAnalysis.LayoutAnalysis.GetLayoutAnalysisAll(Dictionary, layout, null, new List<int>())[id].Logic);
            Assert.False(LayoutAnalysis.LayoutAnalysis.GetLayoutAnalysisAll(Dictionary, layout, null, new List<int> { Product })[id].Logic);
        }
    }
}
