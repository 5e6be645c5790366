/*
 * Platforms the SDK tells apart; Unknown comes first, so it is the default zero value.
 */
namespace Facebook.Unity
{
    public enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer
    }
}
