/*
 * Parameterless callback type that carries no data; the call itself is the signal.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
