/*
 * Checks that help.chm sits in the Debug net48 build folder and that its bytes, read as ASCII,
 * contain /help.html.
 */
namespace FormGen.Tests
{
    using System.IO;
    using System.Text;
    using Xunit;

    public class HelpTests
    {
        [Fact]
        public void ProgramFolderHoldsHelpWithItsPage()
        {
            // Help (MainWindow.OnHelp) opens help.chm from the program's folder
            string chm = Path.Combine(GeneratedPageTests.Root, "src", "bin", "Debug", "net48", "help.chm");

            Assert.True(File.Exists(chm), chm);
            Assert.Contains("/help.html", Encoding.ASCII.GetString(File.ReadAllBytes(chm)));
        }
    }
}
