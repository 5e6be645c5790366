/*
 * Generic callback that receives one result; the constraint requires T to implement IResult.
 */
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
