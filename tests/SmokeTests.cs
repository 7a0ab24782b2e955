namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void LobbyThenRun()
        {
            var w = new World().Lobby();
            Assert.Contains("carName: N330 GT", w.Run("show"));
            w.Play(10);
            Assert.Contains("music: ", w.Run("show"));
        }
    }
}
