/*
 * Turns keyboard, touch and tilt input into movement, shooting and world-tilt requests for the
 * attached PlatformerCharacter2D. Update gathers input into jump, crouch and extra-speed flags,
 * and it also handles the shot cooldown and tilt requests. FixedUpdate passes the flags to Move
 * and then clears them, so each request reaches one physics step. A shared static speed percentage
 * is seeded from GameManager in Awake, grows slowly during play and is exposed through
 * GetSpeedModifier.
 */
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.CharacterScripts;
using UnityEngine;
using Assets.Scripts.Enums;

namespace UnityStandardAssets._2D
{
    [RequireComponent(typeof(PlatformerCharacter2D))]
    public class Platformer2DUserControl : MonoBehaviour
    {
        private PlatformerCharacter2D _character;
        private bool _jump;
        private bool _extraSpeed;
        private bool _crouch;
        /// <summary>
        /// The inspector value does not survive, because Awake overwrites it with 0.9 seconds.
        /// </summary>
        public float MinimumTimeBetweenShots = 1f;
        private float _timeGoneSinceLastShot;
        /// <summary>
        /// Static, so every instance and GetSpeedModifier see one value; Awake reseeds it from
        /// GameManager.
        /// </summary>
        private static float _speedPercentage;

        float _touchDuration;
        bool _swiping = false;
        Vector2 _startPosition;

        float _timeAcc = 0;

        TouchPhase _lastTouchPhase = TouchPhase.Ended;

        /// <summary>
        /// Becomes true once the finger lifts or no touch exists, and a new swipe can only start
        /// while it is true, so one touch cannot chain gestures.
        /// </summary>
        bool _slippedSinceLastSwipe = true;

        private void Awake()
        {
            _character = GetComponent<PlatformerCharacter2D>();
            _speedPercentage = GameManager.Instance.SpeedPercentage;
            MinimumTimeBetweenShots = 0.9f;
        }
        private void Update()
        {
            if (ModalManager.Instance != null && ModalManager.Instance.IsADialogShowing)
            {
                //inactive
                return;
            }

            if (!_character.IsAlive)
            {
                return;
            }

            _timeAcc += Time.deltaTime;

            // Speed climbs by 0.01 each second until it reaches 1; starting from 0.8, that takes
            // about 20 seconds.
            if (_speedPercentage < 1f && _timeAcc > 1f)
            {
                _timeAcc = 0f;
                _speedPercentage += 0.01f;
            }

            // The touch duration measures how long the first finger has been down, and the shot
            // code below uses it to tell a tap from a hold.
            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    _touchDuration = 0f;
                }
                else if (touch.phase != TouchPhase.Ended)
                {
                    _touchDuration += Time.deltaTime;
                }
                else
                {
                    _slippedSinceLastSwipe = true;
                }

            }
            else
            {
                _slippedSinceLastSwipe = true;
            }

            // Tab meets both this condition and the next one, so one press asks GameManager for
            // both tilts in turn, and its possibility checks decide which tilt applies.
            if (Input.acceleration.x > 0.35 || Input.GetKeyDown(KeyCode.Tab))
            {
                if(GameManager.Instance.GetAccelerationDownPossible())
                {
                    GameManager.Instance.TiltGameObjects(90);
                }
            }

            if (Input.acceleration.x < -0.35 || Input.GetKeyDown(KeyCode.Tab))
            {
                if (GameManager.Instance.GetAccelerationUpPossible())
                {
                    GameManager.Instance.TiltGameObjects(-90);
                }
            }

            _timeGoneSinceLastShot += Time.deltaTime;

            int shopItemBulletSpeedLevel = PlayerPrefs.GetInt("ShopItemBulletSpeed", 0);

            // Each bullet-speed shop level cuts the cooldown by 0.15 s; for example, level 2 gives
            // 0.9 - 0.3 = 0.6 s.
            if (_timeGoneSinceLastShot > MinimumTimeBetweenShots - shopItemBulletSpeedLevel * 0.15)
            {
                // A touch counts as a tap only when it ends after less than 0.08 seconds of
                // contact.
                if (Input.GetKeyDown(KeyCode.LeftShift) || (Input.touchCount != 0 && Input.GetTouch(0).phase == TouchPhase.Ended && _touchDuration < 0.08f))
                {
                    SpawnShot();
                    _timeGoneSinceLastShot = 0f;
                }
            }

            if (Input.GetKeyDown(KeyCode.LeftAlt))
            {
                _extraSpeed = true;
            }

            // New jump or crouch input is read only after FixedUpdate has consumed the previous
            // request.
            if (!_jump && !_crouch)
            {
                // Read the jump input in Update so button presses aren't missed.
                _jump = Input.GetKeyDown(KeyCode.Space);
                _crouch = Input.GetKey(KeyCode.LeftControl);

                //cant jump and hold at the same time
                if (_jump && _crouch)
                {
                    // Returning here also skips the swipe handling and the touch-phase bookkeeping
                    // at the end of Update.
                    return;
                }

                #region Swiping?
                if (Input.touchCount == 0)
                {
                    return;
                }

                // A swipe starts when a freshly placed finger moves or rests. recentlySwiped lets
                // the final displacement be judged on the frame the finger lifts.
                bool slipped = _slippedSinceLastSwipe && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary);
                bool recentlySwiped = Input.GetTouch(0).phase == TouchPhase.Ended && _swiping;
                //if the finger slipped between the two slide times or if more that one is making sure he uses a finger to finger swipe (no slide into the next)
                if (slipped || recentlySwiped)
                {
                    if (!_swiping)
                    {
                        _swiping = true;
                        // The first qualifying frame only records the start point, and direction
                        // is judged on later frames.
                        _startPosition = Input.GetTouch(0).position;
                        return;
                    }
                    else if (_swiping)
                    {
                        Vector2 curPos = Input.GetTouch(0).position - _startPosition;
                        bool swipe = false;
                        // Each threshold is a tenth of the screen in integer pixels, for example
                        // 108 px on a 1080-pixel-high screen. Down wins over up, up wins over
                        // left, and rightward motion does nothing.
                        if (curPos.y < -(Screen.height / 10))
                        {
                            //crouch
                            _crouch = true;
                            swipe = true;
                        }
                        else if (curPos.y > Screen.height / 10)
                        {
                            //jump
                            _jump = true;
                            swipe = true;
                        }
                        else if (curPos.x < -(Screen.width / 10))
                        {
                            //extra speed
                            _extraSpeed = true;
                            swipe = true;
                        }

                        //finished swiping, or finger lifted.
                        if (swipe || Input.GetTouch(0).phase == TouchPhase.Ended)
                        {
                            // Clearing the slip flag means the finger must lift before another
                            // swipe can start.
                            _swiping = false;
                            _slippedSinceLastSwipe = false;
                        }

                        if (_crouch)
                        {
                            //keep crouching while the finger stays on the screen
                            if (Input.GetTouch(0).phase != TouchPhase.Ended)
                            {
                                // Re-arming keeps measuring from the original start point, so
                                // crouch is requested again each time input is read while the
                                // finger stays down past the threshold.
                                _swiping = true;
                                _slippedSinceLastSwipe = true;
                            }
                        }
                    }
                }
                else
                {
                    _swiping = false;
                }
                #endregion
            }

            if (Input.touchCount != 0)
            {
                _lastTouchPhase = Input.GetTouch(0).phase;
            }
            else
            {
                _lastTouchPhase = TouchPhase.Canceled;
            }
        }

        void SpawnShot()
        {
            GameObject bullet = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.BULLET);

            bullet.transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
            bullet.transform.rotation = Quaternion.identity;

            int shopItemBulletSizeLevel = PlayerPrefs.GetInt("ShopItemBulletSize", 0);

            // Each bullet-size shop level adds 20% to the scale; for example, level 3 gives 1.6.
            float bulletScale = 1f + shopItemBulletSizeLevel * 0.2f;
            bullet.transform.localScale = new Vector3(bulletScale, bulletScale);

            Rigidbody2D bulletRigidbody = bullet.GetComponent<Rigidbody2D>();
            ShotScript shotScript = bullet.GetComponent<ShotScript>();
            shotScript.TargetPlayer = false;
            shotScript.Sender = GameManager.Instance.Player.gameObject;
            bullet.SetActive(true);
            //damn kinda hacky, but we need the collider box to be there to appear, then get destroyed and recreated so that we dont
            //just again stay in there after we got pushed away because then it destroys itself
            Destroy(bullet.GetComponent<BoxCollider2D>());

            BoxCollider2D col = bullet.AddComponent<BoxCollider2D>();
            col.isTrigger = true;

            bulletRigidbody.velocity = new Vector2(30f, 0f);
            AudioManager.Instance.Play("Shot", 0.7f);
            _timeGoneSinceLastShot = 0f;
        }

        private void FixedUpdate()
        {
            // Horizontal input is fixed at 1 every step, and the flags are cleared right after so
            // each request is applied once.
            _character.Move(1f, _crouch, _jump, _extraSpeed, _speedPercentage);
            _jump = false;
            _crouch = false;
            _extraSpeed = false;
        }
        public static float GetSpeedModifier()
        {
            return _speedPercentage;
        }
    }
}
