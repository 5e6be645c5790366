using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Results as dictionary and texture if the call returns an image.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Response as a list when the call returns an array. Texture is set when the call returns
        /// an image.
        /// </summary>
        IList<object> ResultList
        {
            get;
        }

        Texture2D Texture
        {
            get;
        }
    }
}
