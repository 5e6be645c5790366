/*
 * These tests cover a first launch. The first one runs in process and checks that the Facebook
 * notice leads to the menu. The second runs the host's console Program twice against one settings
 * file, feeding typed commands and capturing printed output. This shows that state stored by one
 * launch is read by the next.
 */
using System;
using System.IO;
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

        /// <summary>One launch of the host program, with the settings file and typed commands given.</summary>
        private static string Play(string settingsFile, params string[] commands)
        {
            Reset();
            // The real console streams are saved so the finally block can put them back, even if
            // Main throws, and later tests keep writing to the real console.
            TextWriter stdout = Console.Out;
            TextReader stdin = Console.In;
            var output = new StringWriter();
            Console.SetOut(output);
            // Commands are joined with newlines so that Main reads them as one command per line.
            Console.SetIn(new StringReader(string.Join("\n", commands)));
            try
            {
                Example.Program.Main(new[] { settingsFile });
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetIn(stdin);
            }
            return output.ToString();
        }

        [Fact]
        public void ASecondLaunchReadsWhatTheFirstStoredInTheSettingsFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            try
            {
                Play(file, "click Okay", "frames 3", "click Skip Guide!", "quit");
                // Only the second launch's output is checked: it starts in scene 1 with no dialog,
                // because the first launch stored its answers in the file.
                string second = Play(file, "frames 30", "show", "quit");

                Assert.StartsWith("scene 1", second);
                Assert.DoesNotContain("dialog:", second);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
