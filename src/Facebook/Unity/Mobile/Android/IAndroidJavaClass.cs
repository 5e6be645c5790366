/*
 * Static call surface for a Java class: one overload returns a typed value, the other returns
 * nothing and takes arguments.
 */
namespace Facebook.Unity.Mobile.Android
{
    internal interface IAndroidJavaClass
    {
        T CallStatic<T>(string methodName);
        void CallStatic(string methodName, params object[] args);
    }
}
