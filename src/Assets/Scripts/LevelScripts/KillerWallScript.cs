/*
 * Ends the game through GameManager as soon as a collider tagged Player enters this trigger.
 */
using UnityEngine;
using Assets.Scripts.GlobalScripts;

namespace Assets.Scripts.LevelScripts
{
    public class KillerWallScript : MonoBehaviour 
    {

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Player")
            {
                GameManager.Instance.EndGame();
            }
        }
    }
}
