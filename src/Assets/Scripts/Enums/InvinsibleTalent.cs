/*
 * Seven talent values whose implicit numbers follow declaration order, zero to six.
 */
namespace Assets.Scripts.Enums
{
	public enum InvinsibleTalent
	{
		PLUS_FIVE,
		POWER_OVERWHELMING,
		LUCKY_YOU,
		LIFE_IS_LIFE,
		FLY_BABY,
		MOAR_LIFE,
		HEADSTARTER
	}
}
