/*
 * Removes one point of player health each time a collider tagged Player enters this trigger.
 */
using Assets.Scripts.GlobalScripts;
using UnityEngine;

namespace Assets.Scripts.LevelScripts
{
    public class PlayerCleanerScript : MonoBehaviour 
    {
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Player")
            {
                GameManager.Instance.ChangePlayerHealth(-1);
            }
        }
    }
}
