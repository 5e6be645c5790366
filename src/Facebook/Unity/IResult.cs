using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Result of a call.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// If present contains details about the Error.
        /// </summary>
        string Error
        {
            // Error details. The result holds no error when this is empty.
            get;
        }

        /// <summary>
        /// Dictionary containing the callbacks response.
        /// </summary>
        IDictionary<string, object> ResultDictionary
        {
            // The parsed response keyed by field name.
            get;
        }

        /// <summary>
        /// String version of the response.
        /// </summary>
        string RawResult
        {
            // Unparsed response text.
            get;
        }

        /// <summary>
        /// True if the result was cancelled.
        /// </summary>
        bool Cancelled
        {
            // True when the user cancelled the call.
            get;
        }
    }
}
