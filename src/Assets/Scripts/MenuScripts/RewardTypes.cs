/*
 * Three reward categories (coins, multiplier or level) numbered from zero.
 */
namespace Assets.Scripts.MenuScripts
{
	public enum RewardTypes
	{
		COINS,
		MULTIPLIER,
		LEVEL
	}
}
