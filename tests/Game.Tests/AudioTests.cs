/*
 * Follows the first AudioSource on the audio manager through a run. Entering a level plays the
 * Start clip, and a killer-wall hit plays GameOver. Fifty frames later the Highscore clip is
 * playing.
 */
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class AudioTests
    {
        [Fact]
        public void ARunStartsWithItsSoundUnlessSoundIsOffAndEndsWithGameOverThenTheQueuedHighscore()
        {
            var host = ToLevel();
            var effects = AudioManager.Instance.GetComponents<AudioSource>()[0];
            Assert.Equal("Start", effects.clip.name);
            Assert.True(effects.isPlaying);
            host.Frames(60);
            Place("HardSection1");

            host.Touch("KillerWall");
            host.Frames(3);
            Assert.Equal(3, Scene);
            Assert.Equal("GameOver", effects.clip.name);
            host.Frames(50);

            Assert.Equal("Highscore", effects.clip.name);
            Assert.True(effects.isPlaying);

            // A second launch goes to the menu with TutorialEnabled stored as 0. There the sound
            // toggle is switched off before Play, so the new run must not open with the Start
            // clip.
            host = ToMenu(() => PlayerPrefs.SetInt("TutorialEnabled", 0));
            host.Click("Settings");
            host.Frames(3);
            host.Click("SoundToggle");
            host.Click("Exit");
            host.Frames(3);
            host.Click("Play");
            host.Frames(3);
            Assert.NotNull(Manager.Player);
            Assert.NotEqual("Start", AudioManager.Instance.GetComponents<AudioSource>()[0].clip?.name);
        }
    }
}
