/*
 * Runs the live invincibility bubble. On trigger contact it does nothing while its sprite is fully
 * transparent. Otherwise it removes hostile shots, enemies and NoneGroundEnv objects; with
 * POWER_OVERWHELMING it sends hostile shots back instead of removing them.
 */
using Assets.Scripts.CharacterScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;

namespace Assets.Scripts.LevelScripts.PowerUps
{
    public class InvinsibleBubblePowerUpActiveScript : MonoBehaviour
    {
        private SpriteRenderer _renderer;

        private void Start()
        {
            _renderer = GetComponent<SpriteRenderer>();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Handles a trigger that arrives before Start has cached the renderer.
            if (_renderer == null)
            {
                _renderer = GetComponent<SpriteRenderer>();
            }
            // Alpha 0 means the bubble is hidden, and a hidden bubble affects nothing.
            if (_renderer.color.a == 0)
            {
                return;
            }
            if (other.gameObject.tag == "Bullet")
            {
                // Bullets without a ShotScript count as hostile; shots whose TargetPlayer is false
                // pass through.
                if (other.gameObject.GetComponent<ShotScript>() == null ||
                    other.gameObject.GetComponent<ShotScript>().TargetPlayer)
                {
                    if (GameManager.Instance.GetActiveInvinsibleTalents().Contains(InvinsibleTalent.POWER_OVERWHELMING))
                    {
                        // Reverses the shot and triples its speed instead of removing it.
                        other.GetComponent<Rigidbody2D>().velocity *= -3;
                    }
                    else
                    {
                        other.gameObject.SetActive(false);
                    }
                }
            }
            if (other.gameObject.tag == "NoneGroundEnv" || other.gameObject.tag == "Enemy")
            {
                // Enemies and NoneGroundEnv objects are disabled whatever the talents.
                other.gameObject.SetActive(false);
            }
        }
    }
}
