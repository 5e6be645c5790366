/*
 * Handles the magnet pickup the same way as the invincibility pickup. Update pulls it toward a
 * player who already has the Magnet power-up with SUCK_POWER_AND_STARS. When the player touches
 * it, OnTriggerEnter2D broadcasts the pickup and quest events, starts Magnet with a duration of 30
 * (35 with PLUS_FIVE) and applies the unlocked Magnet talents. The object then deactivates itself.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.GlobalScripts.Broadcasting.Events;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.LevelScripts.PowerUps
{
    public class MagnetPowerUpScript : MonoBehaviour
    {
        /// <summary>
        /// Cached once in Awake for the per-frame steering in Update.
        /// </summary>
        private Rigidbody2D _rigidbody;

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
        }

        // Update is called once per frame
        private void Update()
        {
            // A magnet pickup is attracted only while a magnet is already active together with
            // that talent.
            if (GameManager.Instance.GetActivePowerUps().Contains(PowerUp.Magnet) && GameManager.Instance.GetActiveMagnetTalents().Contains(MagnetTalent.SUCK_POWER_AND_STARS))
            {
                var dist = GameManager.Instance.Player.transform.position - gameObject.transform.position;
                // Beyond 6 units, the pickup keeps its current velocity.
                if (dist.magnitude > 6)
                {
                    return;
                }
                // The Vector3 difference loses z on assignment; normalizing and scaling gives
                // speed 3 toward the player.
                _rigidbody.velocity = dist;
                _rigidbody.velocity = _rigidbody.velocity.normalized;
                _rigidbody.velocity *= 3;
                // Raised to 15 while the player is ahead on x; otherwise the speed stays at 3.
                if (GameManager.Instance.Player.transform.position.x > gameObject.transform.position.x)
                {
                    _rigidbody.velocity *= 5;
                }
                
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "Player")
            {
                Broadcaster.Instance.PickupHappened(new InteractionEvent(InteractionType.MAGNET, 1));
                               
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.MAGNET_COLLECTED);
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.POWERUP_COLLECTED);

                // 30 with no talents, 35 with PLUS_FIVE.
                var timer = 30;

                if (GameManager.Instance.TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.PLUS_FIVE)])
                {
                    timer += 5;
                }

                // The power-up is started before the talent bonuses below are registered against
                // it.
                GameManager.Instance.SetPlayerPowerUp(PowerUp.Magnet, timer);

                if (GameManager.Instance.TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.SUCK_POWER_AND_STARS)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(
                        MagnetTalent.SUCK_POWER_AND_STARS, PowerUp.Magnet, -1);
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.TRIPLE_POINTS)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(
                        MagnetTalent.TRIPLE_POINTS, PowerUp.Magnet, -1);
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.TEN_MULTIPLIER)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(
                        MagnetTalent.TEN_MULTIPLIER, PowerUp.Magnet, -1);
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.STARPOWER)])
                {
                    // Integer Random.Range excludes 5, so values 0..4 give a one-in-five chance of
                    // a star.
                    if (Random.Range(0, 5) == 0)
                    {
                        GameManager.Instance.StarCollected();
                    }
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.FIRE_RAIN)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(
                        MagnetTalent.FIRE_RAIN, PowerUp.Magnet, -1);
                }

                // Moved to x=-20 and disabled, not destroyed, so that the object stays available.
                gameObject.transform.position = new Vector3(-20, 0, 0);
                gameObject.SetActive(false);
            }
        }
    }
}
