/*
 * Checks that CommandLineHandler returns true for the program name alone and for well-formed
 * commands, and false when a command lacks its value or has a non-numeric one. Parallel test runs
 * are off for the whole assembly, so tests that touch Logger's static state don't interleave.
 */
using TalleMex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalleMex.Tests
{
    public class CommonToolsTests
    {
        [Fact]
        public void CommandLineHandler_ForwardsOnlyWellFormedCommands()
        {
            // args[0] is the program itself.
            Assert.True(CommonTools.CommandLineHandler(new[] { "TalleMex.exe" }));

            // "-open" needs a numeric value, so "Lighting" fails; "-send" needs two values and
            // fails with one.
            Assert.False(CommonTools.CommandLineHandler(new[] { "TalleMex.exe", "-open" }));
            Assert.False(CommonTools.CommandLineHandler(new[] { "TalleMex.exe", "-send", "1538" }));
            Assert.False(CommonTools.CommandLineHandler(new[] { "TalleMex.exe", "-mask" }));
            Assert.False(CommonTools.CommandLineHandler(new[] { "TalleMex.exe", "-loading" }));
            Assert.False(CommonTools.CommandLineHandler(new[] { "TalleMex.exe", "-open", "Lighting" }));

            // No main window has stored its handle: logged, and still true.
            Assert.True(CommonTools.CommandLineHandler(new[] { "TalleMex.exe", "-open", "1538", "-send", "1538", "-1", "-mask", "1", "-loading", "0" }));
            // "-close" takes no value.
            Assert.True(CommonTools.CommandLineHandler(new[] { "TalleMex.exe", "-close" }));
        }
    }
}
