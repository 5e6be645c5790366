/*
 * Three game states with explicit values zero to two, so reordering members keeps their numbers.
 */
namespace Assets.Scripts.Enums
{
    public enum GameStates
    {
        InGame = 0,
        InMenu = 1,
        InTutorial = 2
    }

}
