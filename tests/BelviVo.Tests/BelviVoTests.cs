using BelviVo.Native;
using Xunit;

namespace BelviVo.Tests
{
    public class BelviVoTests
    {
        [Fact]
        public void DownloadFolderWithAnIdThatIsNoGuidIsNoneAndDoesNotStopTheStart()
        {
            Assert.Null(FileSystem.GetDownloadFolder());
        }
    }
}
