/*
 * Seven talent values, numbered zero to six in declaration order.
 */
namespace Assets.Scripts.Enums
{
	public enum DoubleCoinsTalent
	{
		PLUS_FIVE,
		GOLDEN_JUMP,
		TRIPLE_COINS,
		HITMAN,
		EXTRA_COINS,
		INSTANT_DOUBLE,
		ENEMIES_TO_CHESTS
	}
}
