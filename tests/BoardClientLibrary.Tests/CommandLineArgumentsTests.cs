/*
 * Checks how CommandLineArguments turns an argument array into named values read through its
 * indexer.
 */
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class CommandLineArgumentsTests
    {
        [Fact]
        public void EachAcceptedFormIsParsed()
        {
            var args = new CommandLineArguments(new[] { "-entity", "month", "--verbose", "/from=201801", "/name=\"Q1 plan\"", "-to", "'201803'", "-quiet" });

            // A name followed by a plain word takes it as value; a name followed by another name
            // or by nothing reads as "true"; surrounding quotes are dropped, and an unknown name
            // gives null.
            Assert.Equal("month", args["entity"]);
            Assert.Equal("true", args["verbose"]);
            Assert.Equal("201801", args["from"]);
            Assert.Equal("Q1 plan", args["name"]);
            Assert.Equal("201803", args["to"]);
            Assert.Equal("true", args["quiet"]);
            Assert.Null(args["missing"]);
        }

        [Fact]
        public void AValueAfterItsParameterKeepsItsEqualsSigns()
        {
            var args = new CommandLineArguments(new[] { "-param5", "'--=nice=--'" });

            // The quoted word is param5's whole value, equals signs included, and yields no name
            // of its own.
            Assert.Equal("--=nice=--", args["param5"]);
            Assert.Null(args["nice"]);
        }

        [Fact]
        public void ARepeatedSwitchKeepsItsFirstValue()
        {
            var args = new CommandLineArguments(new[] { "-db", "Sales", "--db=Budget", "/db", "Stock" });

            // The later --db=Budget and /db Stock do not replace the first value.
            Assert.Equal("Sales", args["db"]);
        }
    }
}
