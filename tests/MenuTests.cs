using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void MainMenuShowsTheTopBar()
        {
            string texts = Do("texts topBar");
            Assert.Contains("Level: Level 1", texts);
        }
    }
}
