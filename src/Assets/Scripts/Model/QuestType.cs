/*
 * Seventeen quest event kinds, numbered zero to sixteen in declaration order; inserting a member
 * shifts every later value.
 */
namespace Assets.Scripts.Model
{
	public enum QuestType
	{
		JUMP,
		DOUBLE_JUMP,
		POWERUP_COLLECTED,
		INVINSIBLE_COLLECTED,
		MAGNET_COLLECTED,
		DOUBLE_COINS_COLLECTED,
		SLIDE,
		COIN_COLLECTED,
		SECRET_DOOR_ENTERED,
		ENEMY_KILLED,
		DOOR_SYSTEM_OPENED,
		TILTED,
		KILLABLE_TERRAIN_DESTROYED,
		FLY,
		NUKE,
		POWERED_TO_GROUND,
		STAR_COLLECTED
	}
}
