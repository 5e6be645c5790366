using Assets.Scripts.GlobalScripts;
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class AudioTests
    {
        [Fact]
        public void SoundsPlayByNameQueueAndFollowTheMuteSettings()
        {
            var host = ToMenu(() => PlayerPrefs.SetInt("SoundEnabled", 0));
            var sources = AudioManager.Instance.GetComponents<AudioSource>();
            AudioSource effects = sources[0], music = sources[1];
            Assert.True(effects.mute);
            Assert.False(music.mute);
            Assert.True(music.isPlaying);

            AudioManager.Instance.Play("Reward");
            Assert.Null(effects.clip);

            AudioManager.Instance.UnmuteSoundEffects();
            AudioManager.Instance.Play("Reward", 0.5f);
            AudioManager.Instance.QueuePlay("Highscore");
            Assert.Equal("Reward", effects.clip.name);
            Assert.Equal(0.5f, effects.volume);
            host.Frames(45);
            Assert.Equal("Reward", effects.clip.name);
            host.Frames(10);
            Assert.Equal("Highscore", effects.clip.name);

            AudioManager.Instance.MuteBackgroundMusic();
            Assert.True(music.mute);
            AudioManager.Instance.UnmuteBackgroundMusic();
            Assert.False(music.mute);
        }
    }
}
