/*
 * Tests MD5 hex output, comment stripping around string literals, logging of a bad URL and the
 * on-screen check for a form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace InstGlobal.Tests
{
    public class GlobalExtensionsTests
    {
        /// <summary>
        /// This is the same path the program's logger writes to, and the queue tests read it too.
        /// </summary>
        internal static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");

        [Fact]
        public void GetMD5HashGivesLowerCaseHex()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", GlobalExtensions.GetMD5Hash("abc"));
        }

        [Fact]
        public void RemoveCSharpCommentsKeepsStrings()
        {
            string source = "int a = 1; // one\n/* two\n */int b = \"// kept\";\n";

            // The line comment and its newline become Environment.NewLine, the block comment
            // disappears along with its inner newline, and the quoted // stays.
            Assert.Equal("int a = 1; " + Environment.NewLine + "int b = \"// kept\";\n",
                GlobalExtensions.RemoveCSharpComments(source));
            Assert.Equal("int c = 3; " + Environment.NewLine, GlobalExtensions.RemoveCSharpComments("int c = 3; // last line"));
        }

        [Fact]
        public void CheckUriLogsABadUrl()
        {
            // The log length is taken before the calls, so only entries written by this test are
            // searched below.
            long before = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;

            Assert.True(GlobalExtensions.CheckUri("https://example.com/path?q=1"));
            // Port 99999 is out of range, so the check fails and logs a UriFormatException.
            Assert.False(GlobalExtensions.CheckUri("http://host:99999/"));

            string log = File.ReadAllText(LogPath);
            Assert.Contains("UriFormatException", log.Substring((int)before));
        }

        [Fact]
        public void IsOnScreenTellsAFormOnTheScreenFromOneOffIt()
        {
            using (var form = new Form { Left = 10, Top = 10, Width = 100, Height = 100 })
            {
                Assert.True(GlobalExtensions.IsOnScreen(form));

                form.Left = -5000;
                Assert.False(GlobalExtensions.IsOnScreen(form));
            }
        }
    }
}
