/*
 * Settles what a pooled shot does when its trigger touches something: it hurts the player or a
 * killable object and then deactivates itself.
 */
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.LevelScripts;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.CharacterScripts
{
    public class ShotScript : MonoBehaviour
    {
        private Rigidbody2D _rigidBody2D;
        public GameObject Sender;
        public List<GameObject> IgnoreList;
        public bool TargetPlayer;

        /// <summary>
        /// Resets scale and empties the ignore list when the shot is deactivated, so its next reuse
        /// carries no leftover state.
        /// </summary>
        private void OnDisable()
        {
            transform.localScale = new Vector3(1, 1, 1);
            IgnoreList.Clear();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // For player shots with the stored flag at 1, only a collider with
            // KillableEnvironmentScript stops the shot, and this branch deals no damage.
            if (Sender != null && Sender.tag == "Player" && PlayerPrefs.GetInt("ShopItemBulletThroughWall", 0) == 1)
            {
                if (other.gameObject.GetComponent<KillableEnvironmentScript>() != null)
                {
                    gameObject.SetActive(false);
                }
                return;
            }

            // The sender, ignore-listed objects and other bullets neither stop the shot nor take
            // damage.
            if (other.gameObject != Sender && !IgnoreList.Contains(other.gameObject) && other.tag != "Bullet")
            {
                if (other.tag == "Player" && TargetPlayer && GameManager.Instance.Player.IsAlive)
                {
                    GameManager.Instance.ChangePlayerHealth(-1);

                    gameObject.SetActive(false);
                }
                else if(other.gameObject.tag == "NoneGroundEnv" || other.gameObject.tag == "GroundEnv")
                {
                    var killable = other.gameObject.GetComponent<KillableEnvironmentScript>();
                    if (killable != null && !TargetPlayer)
                    {
                        killable.LoseHealth(1);
                    }

                    gameObject.SetActive(false);
                }
            }
        }

        void Awake()
        {
            _rigidBody2D = GetComponent<Rigidbody2D>();
        }

       
    }
}
