/*
 * Thirteen pool categories; appending new members keeps the existing implicit numbers unchanged.
 */
namespace Assets.Scripts.Enums
{
	public enum ObjectPoolType
	{
		BULLET,
		ENVIRONMENT_EASY,
		ARROW,
		MAGNET,
		DOUBLE_COIN,
		INVINSIBLE,
		COIN,
		FRONT_TREE,
		BIRD_FLOCK,
		ENVIRONMENT_MEDIUM,
		ENVIRONMENT_HARD,
		IMPACT,
		CHEST
	}
}
