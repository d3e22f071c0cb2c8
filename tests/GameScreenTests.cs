using Xunit;

namespace Tests
{
    public class GameScreenTests
    {
        [Fact]
        public void TheGameScreenRunsBehindTheCheck()
        {
            using var game = new Behind();
            game.Run(10f);
            Assert.True(Behind.IsOpen("Game_BottomBar"));
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }
    }
}
