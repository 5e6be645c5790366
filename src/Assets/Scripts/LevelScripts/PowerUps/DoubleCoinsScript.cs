/*
 * Grants the double-coins power-up when the player touches this pickup. While the magnet power-up
 * and its SUCK_POWER_AND_STARS talent are both active, Update steers the pickup toward the player
 * once it is within 6 units. On contact with the player it broadcasts one pickup and two quest
 * events, starts the power-up, applies a bonus for each owned double-coins talent, then moves
 * itself away and deactivates.
 */
using Assets.Scripts.CharacterScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.GlobalScripts.Broadcasting.Events;
using Assets.Scripts.Model;
using UnityEngine;
using Assets.Scripts.LevelScripts;

namespace Assets.Scripts.LevelScripts.PowerUps
{
    public class DoubleCoinsScript : MonoBehaviour
    {
        private Rigidbody2D _rigidbody;
        void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
        }

        void Update()
        {
            #region Magnetize
            // Both conditions are checked every frame, so the pull stops as soon as either the
            // magnet or the talent is no longer listed.
            if (GameManager.Instance.GetActivePowerUps().Contains(PowerUp.Magnet) &&
                  GameManager.Instance.GetActiveMagnetTalents().Contains(MagnetTalent.SUCK_POWER_AND_STARS))
            {
                var playerPosition = GameManager.Instance.Player.transform.position;

                    var direction = (playerPosition - gameObject.transform.position);
                    // Beyond 6 units the method returns without touching velocity, so the
                    // rigidbody keeps whatever velocity it already had.
                    if (direction.magnitude > 6)
                    {
                        return;
                    }
                    _rigidbody.velocity = direction;
                    // The speed ends up as 3, or 15 when the player is ahead.
                    _rigidbody.velocity = _rigidbody.velocity.normalized;
                    _rigidbody.velocity *= 3;

                    // Example: direction (4, 3) normalizes to (0.8, 0.6), becomes (2.4, 1.8) at
                    // speed 3, and then (12, 9) when the player has the larger x.
                    if (playerPosition.x > gameObject.transform.position.x)
                    {
                        _rigidbody.velocity *= 5;
                    }
            }
            #endregion
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "Player")
            {
                Broadcaster.Instance.PickupHappened(new InteractionEvent(InteractionType.DOUBLE_COINS, 1));
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.DOUBLE_COINS_COLLECTED);
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.POWERUP_COLLECTED);
                // Base duration of 30, or 35 with the PLUS_FIVE talent, passed to
                // SetPlayerPowerUp.
                var duration = 30;
                if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.PLUS_FIVE)])
                {
                    duration += 5;
                }
                GameManager.Instance.SetPlayerPowerUp(PowerUp.DoubleCoins, duration);
                // Each owned talent registers its bonus for DoubleCoins with a value of -1. The
                // talents are checked independently, so any combination applies.
                if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.GOLDEN_JUMP)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(DoubleCoinsTalent.GOLDEN_JUMP, PowerUp.DoubleCoins, -1);
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.TRIPLE_COINS)])
                {

                    GameManager.Instance.SetPowerUpBonusThroughTalent(DoubleCoinsTalent.TRIPLE_COINS, PowerUp.DoubleCoins, -1);
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.HITMAN)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(DoubleCoinsTalent.HITMAN, PowerUp.DoubleCoins, -1);
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.EXTRA_COINS)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(DoubleCoinsTalent.EXTRA_COINS, PowerUp.DoubleCoins, -1);
                }
                // Random.Range with integer bounds returns 0 to 99, so this doubles the current
                // coins on 30 of those 100 values: a 30% chance per pickup when the talent is
                // owned.
                if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.INSTANT_DOUBLE)] && Random.Range(0, 100) < 30)
                {
                    GameManager.Instance.DoubleTheCoins();
                }
                if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.ENEMIES_TO_CHESTS)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(DoubleCoinsTalent.ENEMIES_TO_CHESTS, PowerUp.DoubleCoins, -1);
                }
                // The pickup is moved to (-20, 0, 0) and deactivated rather than destroyed.
                gameObject.transform.position = new Vector3(-20, 0, 0);
                gameObject.SetActive(false);
            }
        }
    }
}
