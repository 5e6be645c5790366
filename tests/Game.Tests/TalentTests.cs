/*
 * Opens the talent screen from the menu with seeded points and talent keys already marked taken.
 * It then checks button colours, the points label, PlayerPrefs and the modal buttons. Colour reads
 * a button's CanvasRenderer tint. In these tests a green channel of 1 marks an available talent
 * and 0.1 marks a locked one.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Launch;

namespace Game.Tests
{
    public class TalentTests
    {
        private static Example.Host ToTalents(int points, params string[] taken)
        {
            var host = ToMenu(() =>
            {
                PlayerPrefs.SetInt("Talents", points);
                // Each named talent key is stored as 1, which marks it taken.
                foreach (var key in taken) PlayerPrefs.SetInt(key, 1);
            });
            host.Click("Talents");
            host.Frames(3);
            return host;
        }

        private static Color Colour(string button)
        {
            return Find(button).GetComponent<CanvasRenderer>().GetColor();
        }

        [Fact]
        public void TakingATalentSpendsAPointMarksItTakenAndUnlocksTheNextTier()
        {
            var host = ToTalents(2);
            Assert.Equal("Talents", DialogTitle);
            // The first visit shows a guide dialog, which must be dismissed before the tree can be
            // clicked.
            host.Click("Skip Guide!");
            Assert.Equal(1, Colour("Tree1Tier1Button1").g);
            Assert.Equal(0.1f, Colour("Tree1Tier2Button1").g);

            host.Click("Tree1Tier1Button1");
            // Taking the talent spends one of the two points and unlocks tier 2, but not tier 3.
            host.Click("Take");

            Assert.Equal("Points: 1", Text("Points"));
            Assert.Equal(1, PlayerPrefs.GetInt("Tree1Tier1Talent1"));
            Assert.Equal(1, Colour("Tree1Tier1Button1").r);
            Assert.Equal(1, Colour("Tree1Tier2Button1").g);
            Assert.Equal(0.1f, Colour("Tree1Tier3Button1").g);

            host.Click("Exit");
            host.Frames(1);
            host.Click("Talents");
            host.Frames(3);
            // Reopening the screen shows no dialog, so the guide appears only on the first visit.
            Assert.Null(DialogTitle);
        }

        [Fact]
        public void EitherTalentOfATierUnlocksTheNext()
        {
            // Tier 1 is taken with talent 1 and tier 2 with talent 2. This mixed path must still
            // open both tier-3 talents.
            ToTalents(1, "Tree2Tier1Talent1", "Tree2Tier2Talent2");

            Assert.Equal(1, Colour("Tree2Tier3Button1").g);
            Assert.Equal(1, Colour("Tree2Tier3Button2").g);
            Assert.Equal(0.1f, Colour("Tree2Tier4Button1").g);
        }

        [Fact]
        public void WithoutPointsATalentCanOnlyBeRead()
        {
            var host = ToTalents(0);
            host.Click("Skip Guide!");

            host.Click("Tree3Tier1Button1");

            // With no points the tier-1 button stays dimmed, and the dialog offers only Cancel,
            // with no second button to take the talent.
            Assert.Equal(0.1f, Colour("Tree3Tier1Button1").g);
            Assert.False(UnityEngine.Object.FindObjectOfType<ModalManager>().Button2.gameObject.activeSelf);
            Assert.Equal("Cancel", ModalManager.Instance.Button1Text.text);
        }
    }
}
