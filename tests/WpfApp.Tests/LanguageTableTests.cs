/*
 * Reads the shipped language table: a key found in its group gives that group's text, and an
 * unknown group or unknown key reads as the key itself.
 */
using WpfApp.Operation;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The language table shipped with the program (Lang/Lang.ini).</summary>
    public class LanguageTableTests
    {
        [Fact]
        public void TextComesFromItsGroupAndAMissingKeyReadsAsItself()
        {
            MultiLang lang = new MultiLang();
            Assert.Equal("No device", lang.getByKeyV2("MainWindow", "NoDevice"));
            Assert.Equal("NoDevice", lang.getByKeyV2("1.14", "NoDevice"));
            Assert.Equal("Unknown key", lang.getByKeyV2("MainWindow", "Unknown key"));
        }
    }
}
