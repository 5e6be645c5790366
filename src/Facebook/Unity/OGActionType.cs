/*
 * Three action kinds, SEND, ASKFOR and TURN, implicitly numbered zero to two.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
