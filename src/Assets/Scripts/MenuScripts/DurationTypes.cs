/*
 * Three durations: permanent, the next round, or the next three rounds.
 */
namespace Assets.Scripts.MenuScripts
{
	public enum DurationTypes
	{
		PERMANENTLY,
		NEXT_ROUND,
		NEXT_THREE_ROUNDS
	}
}
