using UnityEngine;
using Assets.Scripts.GlobalScripts;

namespace Assets.Scripts.LevelScripts
{
    public class SpikeBlockScript : MonoBehaviour {

        private bool _hitPlayerAlready = false;

        void OnCollisionEnter2D (Collision2D other) {
            // The flag is never reset here, so each block deals damage only once while this
            // component lives.
            if (other.gameObject.tag == "Player" && !_hitPlayerAlready && GameManager.Instance.Player.IsAlive) {
                _hitPlayerAlready = true;
                GameManager.Instance.ChangePlayerHealth(-1);
            }
        }
    }
}
