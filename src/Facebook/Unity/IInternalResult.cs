/*
 * Internal result variant that carries a CallbackId on top of the IResult members.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }
}
