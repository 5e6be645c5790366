namespace Facebook.Unity
{
    /// <summary>
    /// Result interface to group create result.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets FBID of the created group.
        /// </summary>
        string GroupId { get; }
    }
}
