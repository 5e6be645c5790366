using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void FirstLaunchShowsTheFacebookNoticeAndOkayLoadsTheMenu()
        {
            var host = Fresh();
            Assert.Equal("Facebook", DialogTitle);

            host.Click("Okay");
            host.Frames(3);

            Assert.Equal(1, Scene);
            Assert.NotNull(Find("PlayButton"));
        }

        [Fact]
        public void LaterLaunchesReachTheMenuWithoutTheNotice()
        {
            var host = Fresh(() => UnityEngine.PlayerPrefs.SetInt("FirstTime", 0));
            Assert.Null(DialogTitle);

            host.Frames(30);

            Assert.Equal(1, Scene);
        }
    }
}
