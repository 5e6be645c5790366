/*
 * Takes one health point from the player on contact while the player is alive, with a flag that
 * OnEnable clears so a pooled block can hurt again when reused.
 */
using UnityEngine;
using Assets.Scripts.GlobalScripts;

namespace Assets.Scripts.LevelScripts
{
    public class SpikeBlockScript : MonoBehaviour {

        private bool _hitPlayerAlready = false;

        void OnEnable () {
            _hitPlayerAlready = false;
        }

        void OnCollisionEnter2D (Collision2D other) {
            // Each block deals damage only once until it is enabled again.
            if (other.gameObject.tag == "Player" && !_hitPlayerAlready && GameManager.Instance.Player.IsAlive) {
                _hitPlayerAlready = true;
                GameManager.Instance.ChangePlayerHealth(-1);
            }
        }
    }
}
