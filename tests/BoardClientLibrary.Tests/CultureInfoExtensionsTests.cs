/*
 * Checks the culture helpers: AsCurrent switches the thread's culture for a using block,
 * CreateRunnerAndExecute runs a function under a named culture and returns its result, and
 * DisposeAndExecute puts the previous culture back even when the function throws.
 */
using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class CultureInfoExtensionsTests
    {
        [Fact]
        public void CodeRunsUnderTheGivenCultureAndTheOldOneComesBack()
        {
            var original = Thread.CurrentThread.CurrentCulture;
            using (CultureInfo.InvariantCulture.AsCurrent())
            {
                string text = "it-IT".CreateRunnerAndExecute(() => 1.5.ToString());

                // it-IT writes 1.5 with a decimal comma, and the invariant culture is current
                // again once the call returns.
                Assert.Equal("1,5", text);
                Assert.Equal(CultureInfo.InvariantCulture.Name, Thread.CurrentThread.CurrentCulture.Name);
            }
            // Disposing AsCurrent restores the very culture object held before.
            Assert.Same(original, Thread.CurrentThread.CurrentCulture);
        }

        [Fact]
        public void TheOldCultureComesBackWhenTheCodeThrows()
        {
            using (CultureInfo.InvariantCulture.AsCurrent())
            {
                Assert.Throws<InvalidOperationException>(() =>
                    "de-DE".CreateCultureRunner().DisposeAndExecute(() => throw new InvalidOperationException()));

                Assert.Equal(CultureInfo.InvariantCulture.Name, Thread.CurrentThread.CurrentCulture.Name);
            }
        }
    }
}
