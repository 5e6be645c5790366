// Stand-in for the Facebook SDK (a sign-in service), written from what the game calls. Init succeeds,
// but nobody can sign in here: log-ins answer cancelled, there is no access token, and every Graph
// API call answers with an error, so the game runs its offline paths.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null) callback(new Result { Cancelled = true });
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (callback != null) callback(new Result { Cancelled = true });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            if (callback != null) callback(new Result { Error = "Not signed in: " + query });
        }

        private class Result : ILoginResult, IGraphResult
        {
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
            public string RawResult { get { return string.Empty; } }
            public bool Cancelled { get; set; }
            public AccessToken AccessToken { get { return null; } }
            public IList<object> ResultList { get { return null; } }
            public Texture2D Texture { get { return null; } }
        }
    }

    public class AccessToken
    {
        /// <summary>Always null here: nobody is signed in.</summary>
        public static AccessToken CurrentAccessToken { get { return null; } }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }

    /// <summary>The SDK's callback surface; the game only extends it.</summary>
    internal interface IFacebookCallbackHandler
    {
    }
}
