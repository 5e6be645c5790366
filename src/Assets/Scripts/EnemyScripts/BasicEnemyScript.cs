/*
 * Drives an enemy that walks at a set speed, may jump on a timer and may shoot at the player when
 * within 15 units. Awake caches components and the spawn position, and OnEnable restores that
 * position and restarts motion so the object can be deactivated and re-enabled. Update runs the
 * timers only while not stopped, but the black-hole pull and the facing check run either way. Kill
 * drops coins when a talent is active, reports the death to Broadcaster and deactivates the
 * object.
 */
using Assets.Scripts.CharacterScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using UnityEngine;

namespace Assets.Scripts.EnemyScripts
{
    public class BasicEnemyScript : MonoBehaviour, IStoppableEnvironment
    {
        public bool Shooter;
        private GameObject _player;
        private float _xVelLastFrame;
        /// <summary>
        /// Reset only when a shot is fired, so once it passes SecondsPrShot the enemy fires on the
        /// first frame the player is within range.
        /// </summary>
        private float _shotTimer = 0;
        private Rigidbody2D _rigidBody;
        private SpriteRenderer _spriteRenderer;
        private bool _notShot = false;
        public float SpeedOfBullet = 15;
        public float SecondsPrShot = 1;
        private bool _stopped;
        public float Speed = 1.8f;
        public bool Jumper = true;
        public float SecondsPrJump = 1.5f;
        /// <summary>
        /// Grows even while Jumper is false and is not reset in OnEnable, so a reused enemy that
        /// becomes a jumper can jump at once.
        /// </summary>
        private float _jumpTimer;
        public bool RandomJumper = true;
        public int JumpForce = 800;
        /// <summary>
        /// Local spawn position, read back by OnEnable.
        /// </summary>
        private Vector2 _initialPosition;

        void Awake()
        {
            _stopped = false;
            _shotTimer = 0;
            _rigidBody = GetComponent<Rigidbody2D>();
            _rigidBody.velocity = new Vector2(Speed, _rigidBody.velocity.y);
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _initialPosition = transform.localPosition;
            _xVelLastFrame = _rigidBody.velocity.x; //so sprite image turns the right way

            // With the default Speed of 1.8 no flip happens here; a negative Speed turns the
            // object 180 degrees about y.
            if(_xVelLastFrame < 0)
                Flip();

            if (RandomJumper)
            {
                // Random.Range with int bounds excludes the upper bound, so this is a 50/50 choice
                // between 0 and 1.
                if (Random.Range(0, 2) == 0)
                {
                    Jumper = false;
                }
                else
                {
                    Jumper = true;
                }
            }
            // The player may not exist yet; Update fills _player before the first shot.
            if (GameManager.Instance.Player != null)
                _player = GameManager.Instance.Player.gameObject;
        }

        // Update is called once per frame
        void Update()
        {
            if (!_stopped)
            {
                if (Shooter)
                {
                    if (_player == null) _player = GameManager.Instance.Player.gameObject;
                    _shotTimer += Time.deltaTime;
                    // Example: SecondsPrShot 1, timer at 1.02 and the player 20 units away, so no
                    // shot; the timer keeps growing until the distance drops below 15.
                    if (_shotTimer > SecondsPrShot)
                    {
                        if ((_player.transform.position - transform.position).magnitude < 15)
                        {
                            _shotTimer = 0;
                            ShootAtPlayer();
                        }
                    }
                }
                _jumpTimer += Time.deltaTime;
                if (Jumper && _jumpTimer > SecondsPrJump)
                {
                    _jumpTimer = 0;
                    Jump();
                }
            }
            // Runs even while stopped: within 15 units of an active BlackHole the velocity is set
            // each frame to 15 units per second toward it, overriding walking.
            var direction = GameManager.Instance.Player.BlackHole.transform.position - transform.position;
            if (GameManager.Instance.Player.BlackHole.activeInHierarchy && direction.magnitude < 15)
            {
                direction.Normalize();
                _rigidBody.velocity = direction * 15;
            }

            // A flip happens only when the x velocity changes sign, counting zero on the previous
            // frame as either sign; a velocity that stays at zero never flips.
            if ((_rigidBody.velocity.x < 0 && _xVelLastFrame >= 0) || (_rigidBody.velocity.x > 0 && _xVelLastFrame <= 0))
            {
                Flip();
            }

            _xVelLastFrame = _rigidBody.velocity.x;
        }

        void NormalRotation()
        {
            transform.Rotate(new Vector3(0, 180, 0));
        }

        /// <summary>
        /// Turns the object about y instead of negating its scale; each call toggles the facing.
        /// </summary>
        void Flip()
        {
            transform.Rotate(new Vector3(0, 180, 0));
        }

        void Jump()
        {
            _rigidBody.AddForce(Vector2.up * JumpForce);
        }

        void OnEnable()
        {
            // Unity calls Awake before the first OnEnable, so the rotation set in Awake is
            // replaced here before the facing is checked again.
            transform.localPosition = _initialPosition;
            transform.rotation = Quaternion.identity;
            if (RandomJumper)
            {
                if (Random.Range(0, 2) == 0)
                {
                    Jumper = false;
                }
                else
                {
                    Jumper = true;
                }
            }

            StartAgain();
            _xVelLastFrame = _rigidBody.velocity.x;
            if (_xVelLastFrame < 0)
                Flip();
        }

        /// <summary>
        /// The first matching case wins. A "Nothing" tag comes from the player's colliders during
        /// its death sequence, which deactivates the enemy with no gold or broadcast, and a
        /// GroundEnv hit reverses x velocity.
        /// </summary>
        void OnCollisionEnter2D(Collision2D col)
        {
            if (col.collider.name == "BlackHole")
            {
                Kill();
            }
            else if (col.collider.tag == "Player" && GameManager.Instance.Player.IsAlive)
            {
                GameManager.Instance.ChangePlayerHealth(-1);
                Kill();
            }
            else if (col.collider.tag == "Nothing" && !GameManager.Instance.Player.IsAlive)
            {
                gameObject.SetActive(false);
            }
            else if (col.collider.tag == "Bullet")
            {
                if (!col.collider.GetComponent<ShotScript>().TargetPlayer)
                    Kill();
            }
            else if (col.collider.tag == "GroundEnv")
                _rigidBody.velocity = new Vector2(_rigidBody.velocity.x * -1, _rigidBody.velocity.y);
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Covers bullets whose colliders are triggers; shots aimed at the player never kill
            // enemies.
            if (other.tag == "Bullet" && !other.GetComponent<ShotScript>().TargetPlayer)
                Kill();
        }

        public void CreateGold()
        {
            // Drops four coins in a 2 by 2 grid at z 3; an enemy at (10, 2) gives coins at (10,
            // 2), (11, 2), (10, 1) and (11, 1).
            if (GameManager.Instance.GetActiveDoubleCoinTalents().Contains(DoubleCoinsTalent.HITMAN))
            {
                var coin = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                coin.SetActive(true);
                coin.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 3);
                coin.transform.rotation = Quaternion.identity;

                var coin2 = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                coin2.SetActive(true);
                coin2.transform.position = new Vector3(gameObject.transform.position.x + 1, gameObject.transform.position.y, 3);
                coin2.transform.rotation = Quaternion.identity;

                var coin3 = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                coin3.SetActive(true);
                coin3.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 1, 3);
                coin3.transform.rotation = Quaternion.identity;

                var coin4 = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                coin4.SetActive(true);
                coin4.transform.position = new Vector3(gameObject.transform.position.x + 1, gameObject.transform.position.y - 1, 3);
                coin4.transform.rotation = Quaternion.identity;
            }
        }

        private void ShootAtPlayer()
        {
            var bullet = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.BULLET);
            var direction = _player.transform.position - transform.position;
            direction.Normalize();
            // Example: enemy at (0, 0), player at (3, 4), so the direction is (0.6, 0.8), the
            // spawn point (0.9, 1.2) and, with SpeedOfBullet 15, the velocity (9, 12).
            var position = transform.position + (direction * 1.5f);
            direction *= SpeedOfBullet;
            bullet.transform.position = new Vector3(position.x, position.y, 0);

            var newDir = Quaternion.LookRotation(_player.transform.position - bullet.transform.position, transform.TransformDirection(Vector3.up));


            // Keeping only the z and w parts gives a rotation about the z axis alone.
            bullet.transform.rotation = new Quaternion(0, 0, newDir.z, newDir.w); //Face the right direction

            bullet.SetActive(true);
            bullet.GetComponent<Rigidbody2D>().velocity = direction;
            bullet.GetComponent<ShotScript>().TargetPlayer = true; // enemy always target player
            // Setting Sender makes ShotScript ignore hits on this enemy.
            bullet.GetComponent<ShotScript>().Sender = gameObject;
        }

        public void Stop()
        {
            // Update then skips the shot and jump timers, though a nearby black hole can still set
            // the velocity.
            _stopped = true;
            _rigidBody.gravityScale = 0;
            _rigidBody.velocity = Vector2.zero;
        }

        public void StartAgain()
        {
            _stopped = false;
            // Gravity is set to 3 whatever it was before, and x velocity goes back to Speed,
            // dropping any reversal from a wall hit.
            _rigidBody.gravityScale = 3;
            _rigidBody.velocity = new Vector2(Speed, _rigidBody.velocity.y);
        }

        internal void Kill()
        {
            // Coins are placed and the death reported while the object is still active at its
            // current position, before it is deactivated.
            CreateGold();
            Broadcaster.Instance.EnemyDied(transform.position, typeof(BasicEnemyScript));
            gameObject.SetActive(false);
        }
    }
}
