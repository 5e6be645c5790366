/*
 * Callback that is passed one boolean telling whether Unity's view is shown.
 */
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
