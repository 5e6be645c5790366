/*
 * Six interaction categories, implicitly numbered zero to five in order.
 */
namespace Assets.Scripts.Model
{
	public enum InteractionType
	{
		COINS,
		SCORE,
		POWERUPS,
		MAGNET,
		DOUBLE_COINS,
		INVINSIBLE
	}
}
