using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerGetsAnAccountAndStartsInTheTutorialFight()
        {
            using var host = new HostRun();
            string log = host.Play("wait 2");
            Assert.Contains("PlayFab: LoginWithAndroidDeviceID created new account", log);
            Assert.Contains("PlayFab: GetTitleData", log);
            Assert.Equal(4, log.Split("PlayFab: GetCatalogItems").Length - 1);
            Assert.Contains("Scene loaded: InGameScene", log);
            Assert.DoesNotContain("Scene loaded: GameScene", log);
        }
    }
}
