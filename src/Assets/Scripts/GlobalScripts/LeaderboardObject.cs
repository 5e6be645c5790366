namespace Assets.Scripts.GlobalScripts
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Assets.Scripts.Model;

	using Facebook.Unity;

	using UnityEngine;

	/// <summary>
	/// A leaderboard entry that raises a static change event for any listener whenever its data or
	/// its profile picture changes.
	/// </summary>
	public class LeaderboardObject : MonoBehaviour
    {
        public static event EventHandler<LeaderboardObjectUpdateEventArgs> LeaderboardObjectUpdatedEventHandler; 

        public string Score;

        public string Name;

        public Texture2D Texture;

        public string UserId;

        private string _photoUrl;

        /// <summary>
        /// Gets the profile picture.
        /// 
        /// We will call event Updated(LeaderboardObject) when the graph results are called back.  
        /// The paramater must be this LeaderBoardObject as the canvas object in the current scene may change, or get destroyed before the callback occurs.
        /// </summary>
        public void GetProfilePicture()
        {
            // Listeners are notified with a null entry before the request is sent, so they can
            // react to the entry itself before any picture arrives.
            Updated();
            FB.API("/" + UserId + "/picture?type=large&redirect=false", HttpMethod.GET, ProfilePhotoCallback);
        }

        /// <summary>
        /// Reads the photo URL from the graph result and starts a Co-Routine to download the image.
        /// </summary>
        private void ProfilePhotoCallback(IGraphResult result)
        {
            // A failed or cancelled graph result is ignored: Texture keeps its old value and no
            // second event is raised.
            if (string.IsNullOrEmpty(result.Error) && result.Cancelled == false)
            {
                var dictionary = result.ResultDictionary["data"] as IDictionary;
                // Get URL as a string, this will provide the picture of that "size"
                _photoUrl = dictionary["url"] as string;
                this.StartCoroutine(FetchProfilePic());
            }
        }

        /// <summary>
        /// Fetches the profile picture and assigns it to the data texture.
        /// </summary>
        private IEnumerator FetchProfilePic()
        {
            // The download is polled once per frame until it finishes, so the game is not blocked
            // while it runs.
            var www = new WWW(_photoUrl);
            while (!www.isDone) yield return null;
            // Texture is replaced, and listeners get this entry, only when the download succeeded.
            if (string.IsNullOrEmpty(www.error))
            {
                Texture = www.texture;
                Updated(this);
            }
            www.Dispose();
        }

        private void Updated()
        {
            Updated(null);
        }

        private void Updated(LeaderboardObject lo)
        {
            if (LeaderboardObjectUpdatedEventHandler != null)
            {
                // The sender is always this object, while the event args carry the entry only
                // after its picture has loaded.
                LeaderboardObjectUpdatedEventHandler(this, new LeaderboardObjectUpdateEventArgs {LeaderboardObject = lo});
            }
        }
    }
}
