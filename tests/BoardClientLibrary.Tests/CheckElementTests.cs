/*
 * Checks CheckElement's two code rules: CodeExists asks whether a code is already used by a member
 * other than the one being checked, looking at cached members and pending operations for Product
 * and at the server for Customer, and CodeIsValid bounds a code's length.
 */
using System.Collections.ObjectModel;
using BoardClientLibrary.DataStructures;
using BoardSharedStructures;
using BoardUtilities;
using Xunit;
using static BoardClientLibrary.Tests.SalesDatabase;

namespace BoardClientLibrary.Tests
{
    public class CheckElementTests
    {
        public CheckElementTests()
        {
            Load();
        }

        [Theory]
        [InlineData("P2", false, true)]
        [InlineData("P1", false, false)]
        [InlineData("P9", false, false)]
        [InlineData("P9", true, true)]
        public void ACodeIsTakenByAnotherCachedMemberOrAPendingAddition(string code, bool pendingAdd, bool exists)
        {
            var members = new EntityElementsList(Entity(Product), Name, null, SearchOption.Contains).Elements;
            // The pending edit concerns element 1, so with no pending add P9 is not counted as
            // taken, while P2 is taken by a cached member.
            var pending = new ObservableCollection<Operation> { new EditElementOperation(new Element(1, "P9", "Bread"), "P1", "Bread") };
            if (pendingAdd)
            {
                pending.Add(new AddElementOperation(new Element(0, "P9", "Salt")));
            }

            Assert.Equal(exists, CheckElement.CodeExists(members[0], Entity(Product), Name, code, members, pending));
        }

        [Fact]
        public void APendingEditOfAnotherMemberTakesItsCode()
        {
            var members = new EntityElementsList(Entity(Product), Name, null, SearchOption.Contains).Elements;
            var pending = new ObservableCollection<Operation> { new EditElementOperation(new Element(2, "P9", "Milk"), "P2", "Milk"), new RemoveElementOperation(members[2]) };

            // Here the edit is of element 2, so its code P9 counts as taken when checking
            // members[0].
            Assert.True(CheckElement.CodeExists(members[0], Entity(Product), Name, "P9", members, pending));
            Assert.Equal(DBActionEnum.Update, pending[0].Action);
            Assert.Equal(DBActionEnum.Delete, pending[1].Action);
        }

        [Theory]
        [InlineData("C0002", true)]
        [InlineData("C0001", false)]
        [InlineData("X1", false)]
        public void ANonCachedEntityAsksTheServer(string code, bool exists)
        {
            // Members and pending list are null, so Customer codes are looked up on the server;
            // the element's own code C0001 counts as free.
            Assert.Equal(exists, CheckElement.CodeExists(new Element(1, "C0001", "Customer 1"), Entity(Customer), Name, code, null, null));
        }

        [Theory]
        [InlineData("", false)]
        [InlineData("P12", true)]
        [InlineData("P1234", false)]
        public void ACodeIsNonEmptyAndWithinTheEntitysWidth(string code, bool valid)
        {
            // P12 has three characters and P1234 five, so Product's width admits the first but not
            // the second.
            Assert.Equal(valid, CheckElement.CodeIsValid(code, Entity(Product)));
        }
    }
}
