namespace Facebook.Unity
{
    /// <summary>
    /// Results interface to hold the post id if shared.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// The share post id if share had a result.
        /// </summary>
        string PostId
        {
            // Id of the post, present only if the share produced one.
            get;
        }
    }
}
