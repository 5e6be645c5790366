/*
 * Four movement directions: the horizontal pair first, then the vertical pair.
 */
namespace Assets.Scripts.Enums
{
	public enum Direction
	{
		LEFT,
		RIGHT,
		UP,
		DOWN
	}
}
