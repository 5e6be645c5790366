/*
 * Keeps one DataAccess object alive across scene loads and caches a leaderboard in PlayerPrefs as
 * indexed name, userId and score strings. SetCacheLeaderboard writes entries from index 0 and puts
 * a "NotExisting" name after the last one. GetLeaderboardCache reads indexes upward until it meets
 * that marker.
 */
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class DataAccess : MonoBehaviour
    {
        private static DataAccess _instance;

        public static DataAccess Instance { get { return _instance ?? (_instance = FindObjectOfType<DataAccess>()); } }

        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }

            if (this != Instance)
            {
                Destroy(gameObject);
            }
            DontDestroyOnLoad(gameObject);
        }
        public void SetCacheLeaderboard(List<LeaderboardObject> leaderboard)
        {
            int i = 0;
            foreach (var lob in leaderboard)
            {

                PlayerPrefs.SetString("name" + i, lob.Name);
                PlayerPrefs.SetString("userId" + i, lob.UserId);
                PlayerPrefs.SetString("score" + i, lob.Score);
                i++;
            }
            // The marker stops readers at the end of this list. For example, three entries set
            // "name3", so leftovers from an earlier, longer list are never read.
            PlayerPrefs.SetString("name" + i, "NotExisting");
        }
        public List<LeaderboardObject> GetLeaderboardCache()
        {
            int i = 0;
            var lst = new List<LeaderboardObject>();
          
            // The loop also ends when a name key was never set, because the read then returns
            // "NotExisting".
            while (true)
            {
                // Each entry becomes a component on this object, and the one made for the end
                // marker is destroyed.
                var lob = gameObject.AddComponent<LeaderboardObject>();
                lob.Name = PlayerPrefs.GetString("name" + i, "NotExisting");
                if (lob.Name == "NotExisting")
                {
                    Destroy(lob);
                    break;
                }
                lob.Score = PlayerPrefs.GetString("score" + i);
                lob.UserId = PlayerPrefs.GetString("userId" + i);
                lob.GetProfilePicture();
                lst.Add(lob);
                i++;
            }
            return lst;
        }
    }
}
