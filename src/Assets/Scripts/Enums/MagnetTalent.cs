/*
 * Seven talent values, implicitly numbered zero through six as listed.
 */
using UnityEngine;

namespace Assets.Scripts.Enums
{
	public enum MagnetTalent
	{
		PLUS_FIVE,
		SUCK_POWER_AND_STARS,
		TRIPLE_POINTS,
		TEN_MULTIPLIER,
		STARPOWER,
		STAR_RACE,
		FIRE_RAIN
	}
}
