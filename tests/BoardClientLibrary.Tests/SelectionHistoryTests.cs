/*
 * Checks that the selection history acts like browser navigation: it moves back and forward over
 * the selections added, and adding while not at the end drops the later entries.
 */
using System.Collections.Generic;
using BoardSharedStructures;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class SelectionHistoryTests
    {
        [Fact]
        public void TheHistoryMovesBackAndForwardAndANewSelectionDropsTheFuture()
        {
            List<UserSelection> a = new List<UserSelection>(), b = new List<UserSelection>(), c = new List<UserSelection>(), d = new List<UserSelection>();
            var history = new SelectionHistory();
            history.Clear();
            Assert.Null(history.CurrentSelection);
            Assert.False(history.CanMoveBack);

            history.AddSelection(a);
            history.AddSelection(b);
            history.AddSelection(c);
            history.MoveBack();
            history.MoveBack();
            Assert.Same(a, history.CurrentSelection);
            Assert.False(history.CanMoveBack);
            Assert.True(history.CanMoveForward);

            history.MoveForward();
            // After two MoveBack calls and one MoveForward the current entry is b, so adding d
            // drops c and leaves a, b, d with nothing ahead.
            history.AddSelection(d);
            Assert.Equal(new[] { a, b, d }, history.Selections);
            Assert.Same(d, history.CurrentSelection);
            Assert.True(history.CanMoveBack);
            Assert.False(history.CanMoveForward);
        }
    }
}
