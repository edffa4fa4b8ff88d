/*
 * Runs Logger through its whole cycle against a fresh temp folder. It checks that only the three
 * calls made after init, while the level is nonzero and before close, reach the file.
 */
using System.IO;
using Xunit;

namespace TalleMex.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void Logger_WritesOnlyBetweenInitAndCloseWhileEnabled()
        {
            // The random middle folder keeps runs apart; init creates the nested "Log" folder
            // itself.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Log");
            string logFile = Path.Combine(folder, "Test.log");

            Logger.log_info("before init", "LoggerTests", "Test");
            Logger.init("Test", folder);
            // Level 0 silences writing; any other value, -1 here, turns it on.
            Logger.enable(0);
            Logger.log_info("disabled", "LoggerTests", "Test");
            Logger.enable(-1);
            Logger.log_info("first", "LoggerTests", "Test");
            Logger.log_error("second failed...", -1, "LoggerTests", "Test");
            // This overload gets the test's own name through CallerMemberName, which the third
            // line's check relies on.
            Logger.log_error();
            Logger.close();
            Logger.log_info("after close", "LoggerTests", "Test");

            string[] lines = File.ReadAllLines(logFile);
            Assert.Equal(3, lines.Length);
            Assert.Contains("LoggerTests.Test: first", lines[0]);
            Assert.Contains("LoggerTests.Test: second failed... (-1)", lines[1]);
            Assert.Contains("Logger_WritesOnlyBetweenInitAndCloseWhileEnabled", lines[2]);
            // Deletes the random parent folder, one level above "Log".
            Directory.Delete(Path.GetDirectoryName(folder), true);
        }
    }
}
