/*
 * Handles the invincibility pickup. While the player has the Magnet power-up with the
 * SUCK_POWER_AND_STARS talent, Update pulls the pickup toward the player. When the player touches
 * it, OnTriggerEnter2D broadcasts the pickup and quest events, starts the Invinsible power-up and
 * applies each unlocked Invinsible talent. With POWER_OVERWHELMING, two independent rolls may also
 * start Magnet and DoubleCoins for the same duration, along with those power-ups' own talents. The
 * pickup then moves aside and deactivates itself.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.GlobalScripts.Broadcasting.Events;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.LevelScripts.PowerUps
{
    public class InvinsibleBubblePowerUp : MonoBehaviour
    {
        /// <summary>
        /// Cached in Awake so that Update can steer the pickup without looking up the component
        /// every frame.
        /// </summary>
        private Rigidbody2D _rigidbody;

        // Use this for initialization
        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody2D>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Attraction needs both the active Magnet power-up and the active SUCK_POWER_AND_STARS
            // talent; otherwise the pickup keeps whatever velocity it already has.
            if (GameManager.Instance.GetActivePowerUps().Contains(PowerUp.Magnet) && GameManager.Instance.GetActiveMagnetTalents().Contains(MagnetTalent.SUCK_POWER_AND_STARS))
            {
                var dist = GameManager.Instance.Player.transform.position - gameObject.transform.position;
                // Only pickups within 6 units of the player are pulled; farther ones are left
                // alone this frame.
                if (dist.magnitude > 6)
                {
                    return;
                }
                // Assigning the Vector3 to the Vector2 velocity drops z, so the normalize below
                // gives a unit direction in the plane, which is then scaled to speed 3.
                _rigidbody.velocity = dist;
                _rigidbody.velocity = _rigidbody.velocity.normalized;
                _rigidbody.velocity *= 3;
                // When the player is to the right, the speed becomes 15. Example: player at x=10
                // and pickup at x=7 at the same height gives direction (1,0), then (3,0), then
                // (15,0).
                if (GameManager.Instance.Player.transform.position.x > gameObject.transform.position.x)
                {
                    _rigidbody.velocity *= 5;
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only the player collects the pickup; other colliders touch it with no effect.
            if (other.gameObject.tag == "Player")
            {
                Broadcaster.Instance.PickupHappened(new InteractionEvent(InteractionType.INVINSIBLE, 1));
                               
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.INVINSIBLE_COLLECTED);
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.POWERUP_COLLECTED);


                // Duration passed to SetPlayerPowerUp: 15, or 20 with PLUS_FIVE. The bonus Magnet
                // and DoubleCoins rolls below reuse the same value.
                var timer = 15;

                if (GameManager.Instance.TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.PLUS_FIVE)])
                {
                    timer += 5;
                }

                GameManager.Instance.SetPlayerPowerUp(PowerUp.Invinsible, timer);

                if (GameManager.Instance.TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.POWER_OVERWHELMING)])
                {
                    // Besides registering this talent's bonus, POWER_OVERWHELMING opens the two
                    // chance rolls below.
                    GameManager.Instance.SetPowerUpBonusThroughTalent(InvinsibleTalent.POWER_OVERWHELMING, PowerUp.Invinsible, -1);
                    //chance to crap out 0 - 10
                    if (Random.Range(0, 10) == 0)
                    {
                        // Integer Random.Range excludes its upper bound, so the roll above yields
                        // 0..9 and hits 0 one time in 10. The Magnet started here lasts as long as
                        // the invincibility.
                        GameManager.Instance.SetPlayerPowerUp(PowerUp.Magnet, timer);

                        // These repeat the Magnet talents that MagnetPowerUpScript applies on a
                        // normal magnet pickup, without PLUS_FIVE, since the duration comes from
                        // this timer.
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
                            // Values 0..4, so there is one chance in 5 of an extra star.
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
                    }
                    // A separate roll, also one in 10; both rolls can succeed on the same pickup
                    // and start Magnet and DoubleCoins together.
                    if (Random.Range(0, 10) == 5)
                    {
                        GameManager.Instance.SetPlayerPowerUp(PowerUp.DoubleCoins, timer);

                        if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.GOLDEN_JUMP)])
                        {
                            GameManager.Instance.SetPowerUpBonusThroughTalent(
                                DoubleCoinsTalent.GOLDEN_JUMP, PowerUp.DoubleCoins, -1);
                        }

                        if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.TRIPLE_COINS)])
                        {
                            GameManager.Instance.SetPowerUpBonusThroughTalent(
                                DoubleCoinsTalent.TRIPLE_COINS, PowerUp.DoubleCoins, -1);
                        }

                        if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.HITMAN)])
                        {
                            GameManager.Instance.SetPowerUpBonusThroughTalent(
                                DoubleCoinsTalent.HITMAN, PowerUp.DoubleCoins, -1);
                        }
                        if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.EXTRA_COINS)])
                        {
                            GameManager.Instance.SetPowerUpBonusThroughTalent(
                                DoubleCoinsTalent.EXTRA_COINS, PowerUp.DoubleCoins, -1);
                        }
                        if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.INSTANT_DOUBLE)])
                        {
                            // 30 of the 100 possible values pass, giving a 30% chance to double
                            // the coins at once.
                            if (Random.Range(0, 100) < 30)
                            {
                                GameManager.Instance.DoubleTheCoins();
                            }
                        }
                        if (GameManager.Instance.TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.ENEMIES_TO_CHESTS)])
                        {
                            GameManager.Instance.SetPowerUpBonusThroughTalent(
                                DoubleCoinsTalent.ENEMIES_TO_CHESTS, PowerUp.DoubleCoins, -1);
                        }
                    }
                }
                // Checked on every pickup, whether or not POWER_OVERWHELMING is unlocked.
                if (GameManager.Instance.TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.LIFE_IS_LIFE)])
                {
                    // One chance in 5 of healing the player by one.
                    if (Random.Range(0, 5) == 0)
                    {
                        GameManager.Instance.ChangePlayerHealth(1);
                    }
                }

                if (GameManager.Instance.TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.FLY_BABY)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(InvinsibleTalent.FLY_BABY,PowerUp.Invinsible, -1);
                }

                if (GameManager.Instance.TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.HEADSTARTER)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(InvinsibleTalent.HEADSTARTER, PowerUp.Invinsible, -1);
                }

                if (GameManager.Instance.TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.LUCKY_YOU)])
                {
                    GameManager.Instance.SetPowerUpBonusThroughTalent(InvinsibleTalent.LUCKY_YOU, PowerUp.Invinsible, -1);
                }

                // The pickup is moved to x=-20 and disabled rather than destroyed; PowerUpSpawner
                // fetches pickups through ObjectPoolingScript.
                gameObject.transform.position = new Vector3(-20, 0, 0);
                gameObject.SetActive(false);
            }
        }
    }
}
