/*
 * Checks that ErrorLogger appends each entry to err.ldx in call order, with a date-time stamp line
 * before each message. It also checks that DeleteFile removes the file and can be called again
 * once the file is gone.
 */
using System.IO;
using Xunit;

namespace CoreTests
{
    [Collection("err.ldx")]
    public class ErrorLoggerTests
    {
        [Fact]
        public void WriteAppendsTimestampedEntriesAndDeleteFileRemovesThem()
        {
            ErrorLogger.ErrorLogger.DeleteFile();
            ErrorLogger.ErrorLogger.Write("first");
            ErrorLogger.ErrorLogger.Write("second");
            string text = File.ReadAllText("err.ldx");
            // The stamp has the form dd/dd/dddd hh:mm:ss.mmm followed by a space, and the message
            // starts on the next line.
            Assert.Matches(@"\d\d/\d\d/\d{4} \d\d:\d\d:\d\d\.\d{3} \r?\nfirst", text);
            Assert.True(text.IndexOf("first") < text.IndexOf("second"));

            ErrorLogger.ErrorLogger.DeleteFile();
            Assert.False(File.Exists("err.ldx"));
            ErrorLogger.ErrorLogger.DeleteFile();
        }
    }
}
