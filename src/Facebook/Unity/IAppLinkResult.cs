using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Result interface for applink.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// URL used to open content from.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// The target URL.
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Referer information.
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// Extra parameters.
        /// </summary>
        /// <value>The extras.</value>
        IDictionary<string, object> Extras { get; }
    }
}
