/*
 * Three power-up kinds, numbered zero to two in declaration order.
 */
namespace Assets.Scripts.Enums
{
	public enum PowerUp
	{
		Magnet,
		DoubleCoins,
		Invinsible
	}
}
