using Assets.Scripts.Enums;

namespace Assets.Scripts.GlobalScripts
{
    /// <summary>
    /// Maps a talent to its TreeXTierYTalentZ key. Magnet talents are tree 1, double-coin talents
    /// tree 2 and invincible talents tree 3; each enum's order fills its tree's slots top down.
    /// </summary>
    public static class TalentMapper
    {
        private static readonly string[] Slots =
        {
            "Tier1Talent1", "Tier2Talent1", "Tier2Talent2", "Tier3Talent1", "Tier3Talent2", "Tier4Talent1", "Tier5Talent1"
        };

        public static string MagnetTalentMapper(MagnetTalent talent)
        {
            return "Tree1" + Slots[(int)talent];
        }

        public static string DoubleCoinTalentMapper(DoubleCoinsTalent talent)
        {
            return "Tree2" + Slots[(int)talent];
        }

        public static string InvinsibleTalentMapper(InvinsibleTalent talent)
        {
            return "Tree3" + Slots[(int)talent];
        }
    }
}
