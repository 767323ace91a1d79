/*
 * Tests the name checks of DocumentNameProcessing and the topic lookup of ContextualHelp. The help
 * test writes a real topic file into the Help folder under the test's base folder, which is the
 * folder FindTopic searches.
 */
using System;
using System.IO;
using Symenex.Helpers;
using Xunit;

namespace Tests
{
    public class DocumentsAndHelpTests
    {
        [Fact]
        public void FileNameCheckLooksOnlyAfterTheLastSeparator()
        {
            Assert.False(DocumentNameProcessing.CheckIfContainsInvalidFileNameCharacters("C:/Docs/Spec.docx"));
            // The null character is in Path.GetInvalidFileNameChars, so putting it in the last
            // segment turns the result to true.
            Assert.True(DocumentNameProcessing.CheckIfContainsInvalidFileNameCharacters("C:/Docs/Sp\0ec.docx"));
        }

        [Fact]
        public void PathCheckLooksAtTheWholeText()
        {
            Assert.False(DocumentNameProcessing.CheckIfContainsInvalidFilePathCharacters("C:/Docs/Spec.docx"));
            Assert.True(DocumentNameProcessing.CheckIfContainsInvalidFilePathCharacters("C:/Do\0cs/Spec.docx"));
        }

        [Fact]
        public void HelpIsAvailableOnlyForAFlagWithATopic()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Terms.htm"), "<p>Terms</p>");
            using (var help = new Symenex.ContextualHelp.ContextualHelp())
            {
                Assert.True(help.IsAvailable("Terms"));
                // FindTopic matches flag + ".*", so Regions finds no file; null and "" return
                // before the folder is searched.
                Assert.False(help.IsAvailable("Regions"));
                Assert.False(help.IsAvailable(null));
                Assert.False(help.IsAvailable(""));
            }
        }
    }
}
