/*
 * Keeps one persistent component that starts the Facebook SDK, logs the player in, posts high
 * scores and builds a friends leaderboard sorted by score. Start-up runs Awake, then InitFB, then
 * InitCallback or FacebookLogin, then AuthCallback, which asks for publish permission before
 * RequestLeaderboardUpdate sends Graph requests. Their replies land in FriendsCallback and
 * FacebookScoreCallBack. The Leaderboard list is shared by these callbacks and written to the
 * DataAccess cache after each change. That cache is used instead when the SDK is not initialized,
 * the player is not logged in, or the game runs in the Windows editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MenuScripts;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GlobalScripts
{
    /// <summary>
    /// Reached through Instance; the first copy to run Awake becomes the singleton and any later
    /// copy destroys its own GameObject.
    /// </summary>
    public class FacebookComm : MonoBehaviour
    {
        /// <summary>
        /// Re-sorted by descending score after each merged score reply, and replaced wholesale by
        /// the cache when Facebook is unavailable.
        /// </summary>
        public List<LeaderboardObject> Leaderboard;

        private FacebookComm()
        {
        }

        /// <summary>
        /// Last score given to SetNewHighscore, kept so PostScoreCallback can resend it or cache it
        /// after a failed post.
        /// </summary>
        private int _tmpScore;
        /// <summary>
        /// Count of consecutive failed posts; reaching 10 caches the score locally and resets it to
        /// 0.
        /// </summary>
        private int _triedTimes;
        /// <summary>
        /// Set false when a refresh is sent; the first score reply, even one without data, sets it
        /// true.
        /// </summary>
        private bool _leaderboardReady;
        public Sprite FacebookSprite;

        private AccessToken _facebookToken;
        private static FacebookComm _instance = null;

        /// <summary>
        /// Raised only after a score reply carrying "data" has been merged, with this as sender and
        /// null args.
        /// </summary>
        public event EventHandler<EventArgs> LeaderboardUpdatedEvent;

        public bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        public static FacebookComm Instance
        {
            get
            {
                // Falls back to a scene search when Awake has not yet set the field; the result is
                // null if no such component exists.
                return _instance ?? (_instance = FindObjectOfType<FacebookComm>());
            }
        }

        private void Ready()
        {
            CompanySplash.Ready();
        }

        private void Awake()
        {
            if (_instance == null) _instance = this;
            // A second instance, for example from reloading the scene that holds this object,
            // removes itself so only one set of SDK callbacks runs.
            if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }

            // The object must outlive scene loads because SDK callbacks arrive later and target
            // this instance.
            DontDestroyOnLoad(gameObject);

            Leaderboard = new List<LeaderboardObject>();

            // "FirstTime" defaults to 1, so a fresh install shows the permission dialog and only
            // initializes Facebook once the player presses the button.
            if (PlayerPrefs.GetInt("FirstTime", 1) == 1)
            {
                ModalManager.Instance.ShowDialog("Facebook",
                        "Facebook login and write permissions is required to compete against your friends. NOTE: Hopstars will not post anything on your wall without your clear accept!",
                        "Okay", () =>
                        {
                            InitFB();
                            CompanySplash.Ready();
                        }, null, null, null, null, FacebookSprite, 0);
            }
            else
            {
                InitFB();
                // On later runs the splash is released half a second later through Invoke on
                // Ready.
                Invoke("Ready", 0.5f);
            }
        }

        private void InitFB()
        {
            // In the Windows editor no SDK call is made, so the leaderboard comes only from the
            // cache via RequestLeaderboardUpdate.
            if(Application.platform == RuntimePlatform.WindowsEditor)return;
            if (!FB.IsInitialized)
            {
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                FB.ActivateApp();
                FacebookLogin();
            }
        }

        /// <summary>
        /// Picks the id from the current token, or the stored id when there is no token. A match
        /// with the stored id prefers the cached score, otherwise the live Leaderboard entry is
        /// used, and 0 when neither has it. Example: offline with no stored id, the id is
        /// "tmpUserId", which is where SetNewHighscore files offline scores.
        /// </summary>
        internal int GetMyHighscore()
        {
            string userId = string.Empty;
            if (AccessToken.CurrentAccessToken == null)
            {
                userId = PlayerPrefs.GetString("LatestLoggedInUserId", "tmpUserId");
            }
            else
            {
                userId = AccessToken.CurrentAccessToken.UserId;
            }

            if (userId == PlayerPrefs.GetString("LatestLoggedInUserId", "tmpUserId"))
            {
                LeaderboardObject cachedCompareObj = DataAccess.Instance.GetLeaderboardCache().FirstOrDefault(c => c.UserId == userId);
                if (cachedCompareObj != null)
                {
                    return int.Parse(cachedCompareObj.Score);
                }
            }
            if (userId == string.Empty)
            {
                return 0;
            }
            var t = Leaderboard.FirstOrDefault(k => k.UserId.Equals(userId));
            if (t != null)
            {
                return int.Parse(t.Score);
            }
            return 0;
        }

        public void FacebookLogin()
        {
            if(Application.platform == RuntimePlatform.WindowsEditor)return;
            if (FB.IsInitialized)
            {
                if (!FB.IsLoggedIn)
                {
                    List<string> permissions =
                        new List<string>()
                        {
                            "public_profile",
                            "email",
                            "user_friends"
                        };
                    // The login result is handled by AuthCallback.
                    FB.LogInWithReadPermissions(permissions, AuthCallback);
                }
            }
        }

        /// <summary>
        /// On success it stores the token and user id, then, if publish_actions is missing, starts
        /// a publish login that returns here again. The leaderboard is refreshed only once that
        /// permission is present. On failure the cached leaderboard is loaded.
        /// </summary>
        private void AuthCallback(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                _facebookToken = AccessToken.CurrentAccessToken;

                PlayerPrefs.SetString("LatestLoggedInUserId", _facebookToken.UserId);

                if (!_facebookToken.Permissions.Contains("publish_actions"))
                {
                    var perms = new List<string>() { "publish_actions" };
                    FB.LogInWithPublishPermissions(perms, AuthCallback);
                }
                else
                {
                    RequestLeaderboardUpdate();
                }
            }
            else
            {
                Leaderboard = DataAccess.Instance.GetLeaderboardCache();
            }
        }

        private void DeletedCallback(IGraphResult result)
        {
            ModalManager.Instance.ShowDialog("Deleted", "the fb data was deleted", "okay", () => { });
        }

        /// <summary>
        /// Sends two independent asynchronous Graph requests, one for the player's own scores and
        /// one for the friend list.
        /// </summary>
        public void RequestLeaderboardUpdate()
        {
            if(Application.platform == RuntimePlatform.WindowsEditor)
            {
                Leaderboard = DataAccess.Instance.GetLeaderboardCache();
                return;
            }
            if (!FB.IsLoggedIn)
            {
                Leaderboard = DataAccess.Instance.GetLeaderboardCache();
                return;
            }
            _leaderboardReady = false;
            FB.API("/me/scores", HttpMethod.GET, FacebookScoreCallBack);
            FB.API("/me/friends", HttpMethod.GET, FriendsCallback);
        }

        /// <summary>
        /// Each friend triggers its own score query, so n friends produce n+1 score replies, each
        /// merged separately into Leaderboard.
        /// </summary>
        private void FriendsCallback(IGraphResult result)
        {
            if (result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("data")) return;
            var dataList = (result.ResultDictionary["data"] as List<object>);

            foreach (var obj in dataList)
            {
                var dict = obj as Dictionary<string, object>;
                string friendUserid = dict["id"].ToString();
                string scoreQuery = "/" + friendUserid + "/scores";
                FB.API(scoreQuery, HttpMethod.GET, FacebookScoreCallBack);
            }
        }

        /// <summary>
        /// When logged in, posts the score and leaves the outcome to PostScoreCallback. Otherwise
        /// it updates or creates the "LocalPlayer" entry under the stored id and writes the cache.
        /// </summary>
        public void SetNewHighscore(int score)
        {
            _tmpScore = score;
            if (FB.IsLoggedIn)
            {
                var scoreData = new Dictionary<string, string>() { { "score", score.ToString() } };
                FB.API("/me/scores", HttpMethod.POST, PostScoreCallback, scoreData);
            }
            else
            {
                var userid = PlayerPrefs.GetString("LatestLoggedInUserId", "tmpUserId");
                var cacheCompare = Leaderboard.FirstOrDefault(c => c.UserId == userid);
                if (cacheCompare == null)
                {
                    cacheCompare = new LeaderboardObject();
                    cacheCompare.UserId = userid;
                    cacheCompare.Name = "LocalPlayer";
                    Leaderboard.Add(cacheCompare);
                }
                cacheCompare.Score = score.ToString();
                DataAccess.Instance.SetCacheLeaderboard(Leaderboard);
            }
        }

        private void PostScoreCallback(IGraphResult result)
        {
            if (result.Error != null)
            {
				_triedTimes++;
                // Example: each of the first nine failures re-posts through SetNewHighscore; the
                // tenth shows the error dialog, caches _tmpScore locally and resets the count.
                if (_triedTimes >= 10)
                {
                    ModalManager.Instance.ShowDialog("Error", "Something went wrong. Please sent a screenshot of this to support@studio.example. Error Message: " + result.Error, "Okay", () => { });
                    var userid = PlayerPrefs.GetString("LatestLoggedInUserId", "tmpUserId");
                    var cacheCompare = Leaderboard.FirstOrDefault(c => c.UserId == userid);
                    if (cacheCompare == null)
                    {
                        cacheCompare = new LeaderboardObject();
                        cacheCompare.UserId = userid;
                        cacheCompare.Name = "LocalPlayer";
                        Leaderboard.Add(cacheCompare);
                    }
                    cacheCompare.Score = _tmpScore.ToString();
                    DataAccess.Instance.SetCacheLeaderboard(Leaderboard);
                    _triedTimes = 0;
                }
                else
                {
                    SetNewHighscore(_tmpScore);
                }
            }
            else
            {
                _triedTimes = 0;
            }
            // Runs after every reply, including each failed attempt, so a retry chain also sends
            // one refresh per attempt.
            RequestLeaderboardUpdate();
        }

        private void FacebookScoreCallBack(IGraphResult result)
        {
            // A response without a result or "data" still marks the leaderboard ready, but
            // listeners are not told of a change.
            if (result.ResultDictionary == null || !result.ResultDictionary.ContainsKey("data"))
            {
                _leaderboardReady = true;
                return;
            }
            var dataList = (result.ResultDictionary["data"] as List<object>);

            foreach (var item in dataList)
            {
                var dict = item as Dictionary<string, object>;
                // The Graph value is cast directly to long, so a differently boxed number throws
                // InvalidCastException.
                var score = (long)dict["score"];
                var user = dict["user"] as Dictionary<string, object>;
                var name = user["name"] as string;
                var userID = user["id"] as string;

                // For the player's own row a higher cached score wins. Example: cached 120 and
                // reported 90 shows 120, so scores saved while offline stay visible.
                if (userID == PlayerPrefs.GetString("LatestLoggedInUserId"))
                {
                    LeaderboardObject cachedCompareObj = DataAccess.Instance.GetLeaderboardCache().FirstOrDefault(c => c.UserId == userID);
                    if (cachedCompareObj != null)
                    {
                        int cachedScore = int.Parse(cachedCompareObj.Score);
                        if (cachedScore > score)
                        {
                            score = cachedScore;
                        }
                    }
                }
                // Each entry is a new component on this GameObject; older components for the same
                // user are destroyed before their list entries are removed, so stale components do
                // not pile up.
                LeaderboardObject lo = this.gameObject.AddComponent<LeaderboardObject>();
                lo.Name = name;
                lo.Score = score.ToString();
                lo.UserId = userID;
                lo.GetProfilePicture();
                if (Leaderboard.Any(c=>c.UserId == lo.UserId))
                {
                    Leaderboard.Where(c => c.UserId == lo.UserId).ToList().ForEach(Destroy);
                    Leaderboard.RemoveAll(c => c.UserId == lo.UserId);
                }
                Leaderboard.Add(lo);
                // Sorting and caching run once per item rather than once per reply; int.Parse
                // throws if any stored Score is not numeric.
                Leaderboard = Leaderboard.OrderByDescending(c => Int32.Parse(c.Score)).ToList();
                DataAccess.Instance.SetCacheLeaderboard(Leaderboard);
            }
            _leaderboardReady = true;
            if (LeaderboardUpdatedEvent != null) LeaderboardUpdatedEvent(this, null);
        }

        /// <summary>
        /// After a successful Init the app is activated and the main thread blocks for 500 ms, then
        /// it either logs in or refreshes the leaderboard.
        /// </summary>
        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                System.Threading.Thread.Sleep(500);
                if (!FB.IsLoggedIn)
                {
                    FacebookLogin();
                }
                else
                {
                    RequestLeaderboardUpdate();
                }
            }
            else
            {
                Leaderboard = DataAccess.Instance.GetLeaderboardCache();
                return;
            }
        }

        /// <summary>
        /// Pauses the game while the SDK overlay hides Unity and resumes it afterwards;
        /// FacebookLogin runs on each visibility change but returns without action when the player
        /// is already logged in.
        /// </summary>
        private void OnHideUnity(bool isUnityShown)
        {
            FacebookLogin();
            if (!isUnityShown)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }
}
