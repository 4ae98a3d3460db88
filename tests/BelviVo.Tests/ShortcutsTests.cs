using Eto.Forms;
using LanraVia.Db;
using Xunit;

namespace BelviVo.Tests
{
    public class ShortcutsTests
    {
        [Fact]
        public void KeyStringsReadBackToTheSameKeys()
        {
            foreach (Keys keys in new[] { Keys.Control | Keys.S, Keys.Control | Keys.Shift | Keys.D1, Keys.Alt | Keys.F3, Shortcuts.Zoom100Photos })
            {
                Assert.Equal(keys, Shortcuts.Parse(Shortcuts.GetKeyString(keys)));
            }
            Assert.Equal("Ctrl+S", Shortcuts.SaveKey);
        }

        [Fact]
        public void ParseTakesWrittenFormsAndRefusesUnknownKeys()
        {
            Assert.Equal(Keys.Control | Keys.Shift | Keys.M, Shortcuts.Parse("control + shift + m"));
            Assert.Equal(Keys.D4, Shortcuts.Parse("4"));
            Assert.Equal(Keys.None, Shortcuts.Parse("Ctrl+Nokey"));
            Assert.Equal(Keys.None, Shortcuts.Parse(""));
        }
    }
}
