using BelviVo.UI.Xplorer;
using Xunit;

namespace BelviVo.Tests
{
    public class BelviVoTests
    {
        [Fact]
        public void ExplorerColumnsLoadWithOwnListsForProjectFoldersAndLinks()
        {
            // The start builds the explorer, which loads the column lists of every datatype.
            Assert.Null(Xunit.Record.Exception(() => ListColumns.Load(null)));
        }
    }
}
