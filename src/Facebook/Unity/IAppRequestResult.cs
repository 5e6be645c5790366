using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// App Request Result.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets RequestId.
        /// </summary>
        string RequestID { get; }

        /// <summary>
        /// Gets To.
        /// </summary>
        IEnumerable<string> To { get; }
    }
}
