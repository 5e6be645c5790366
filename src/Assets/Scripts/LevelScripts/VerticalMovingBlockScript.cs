/*
 * Moves a block back and forth along one axis between limits set Distance either side of its
 * position, reversing velocity once it is past a limit while still heading outward. A block moves
 * from the start, or with ActivateOnTouch waits for the player to collide with it first. Awake
 * records the layout position and rigidbody before OnEnable computes limits and sets velocity.
 * Stop and StartAgain let the spawner freeze the block at its layout position during a turn and
 * restart it later.
 */
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.LevelScripts
{
    /// <summary>
    /// Overall, this just go up and down, by switching current velocity x -1 when it hits the boundary limit
    /// </summary>
    public class VerticalMovingBlockScript : MonoBehaviour, IStoppableEnvironment {
        public string Name;
        /// <summary>
        /// Shared by all instances: each Awake takes the next number for Name, so the first block
        /// becomes movable 1.
        /// </summary>
        private static int name_index = 1;
        public float Speed = 1.0f;
        /// <summary>
        /// UP and DOWN move on the y axis, LEFT and RIGHT on the x axis; the value also sets the
        /// starting sign of the velocity.
        /// </summary>
        public Direction Direction = Direction.UP;
        /// <summary>
        /// Half-width of the travel range, measured from the world position when the limits are
        /// computed.
        /// </summary>
        public float Distance = 2f;
        private Rigidbody2D _rigidbody;
        private bool _stopped;
        private float _upperLimit;
        private bool _touched;
        /// <summary>
        /// When set, the block does not travel along Direction until the player collides with it.
        /// </summary>
        public bool ActivateOnTouch;
        private float _lowerLimit;
        /// <summary>
        ///  An optimization for not having to spawn lots of objects
        /// </summary>
        private Vector2 _initialPosition;


        /// <summary>
        /// Returning to the stored local position before computing limits keeps the range centred
        /// on the layout position for a reused block.
        /// </summary>
        void OnEnable()
        {
            transform.localPosition = _initialPosition; //Can be used again after restart/continue
            _touched = false;
            if (Direction == Direction.UP || Direction == Direction.DOWN)
            {
                _upperLimit = transform.position.y + Distance;
                _lowerLimit = transform.position.y - Distance;
            }
            else
            {
                _upperLimit = transform.position.x + Distance;
                _lowerLimit = transform.position.x - Distance;
            }
            ChangeVelocity();
            StartAgain();
        }

        /// <summary>
        /// Resets the block to its layout position and zeroes its velocity; the flag lets the next
        /// StartAgain restart the motion.
        /// </summary>
        public void Stop() //Used for stopping while spawning
        {
            _stopped = true;
            transform.localPosition = _initialPosition;
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody2D>();
            }
            _rigidbody.velocity = Vector2.zero;
        }

        public void StartAgain()
        {
            // Does nothing unless Stop ran first, so the call inside OnEnable only restarts blocks
            // that were stopped.
            if (_stopped)
            {
                transform.localPosition = _initialPosition;
                _stopped = false;
                if (Direction == Direction.DOWN || Direction == Direction.UP)
                {
                    _upperLimit = transform.position.y + Distance;
                    _lowerLimit = transform.position.y - Distance;
                }
                else
                {
                    _upperLimit = transform.position.x + Distance;
                    _lowerLimit = transform.position.x - Distance;
                }
                ChangeVelocity();
            }
        }

        /// <summary>
        /// Runs before OnEnable, so _initialPosition is captured from the layout before any reuse
        /// moves the block.
        /// </summary>
        void Awake()
        {
            Name = "movable " + name_index++;
            _initialPosition = transform.localPosition;
            if (!_stopped)
            {
                _rigidbody = GetComponent<Rigidbody2D>();

                if (Direction == Direction.UP || Direction == Direction.DOWN)
                {
                    _upperLimit = transform.position.y + Distance;
                    _lowerLimit = transform.position.y - Distance;
                }
                else
                {
                    _upperLimit = transform.position.x + Distance;
                    _lowerLimit = transform.position.x - Distance;
                }
                ChangeVelocity();
            }
        }

        void FixedUpdate()
        {
            if (!_touched && ActivateOnTouch)
            {
                // Before the player touches the block, a zero velocity gets an upward 2. Otherwise
                // the y velocity is reversed each physics step and x is set to 0, so the block
                // alternates direction every step instead of travelling.
                if (_rigidbody.velocity.magnitude == 0)
                {
                    _rigidbody.velocity = Vector2.up * 2; //initial boost in case the block is still in intro
                }
                else
                {
                    _rigidbody.velocity = new Vector2(0, _rigidbody.velocity.y*-1);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (_touched || !ActivateOnTouch)
            {
                if (Direction == Direction.UP || Direction == Direction.DOWN)
                {
                    var currentYPos = transform.position.y;
                    var isOverUpperLimit = currentYPos > _upperLimit;
                    var isBelowLowerLimit = currentYPos < _lowerLimit;

                    var isOverLimit = isOverUpperLimit || isBelowLowerLimit;

                    // Reversal needs both being past a limit and still heading outward. Example:
                    // centre y 5, Distance 2 and Speed 1 give limits 3 and 7. Past 7 with velocity
                    // 1, it becomes -1; on later frames, still above 7 but moving down, it is left
                    // alone instead of flipping back.
                    if (isOverLimit)
                    {
                        if (isBelowLowerLimit)
                        {
                            if (_rigidbody.velocity.y < 0)
                            {
                                _rigidbody.velocity = new Vector2(0, _rigidbody.velocity.y*-1);
                            }
                        }
                        else if (isOverUpperLimit)
                        {
                            if (_rigidbody.velocity.y > 0)
                            {
                                _rigidbody.velocity = new Vector2(0, _rigidbody.velocity.y*-1);
                            }
                        }
                    }
                }
                else
                {
                    var currentXPos = transform.position.x;

                    var isOverUpperLimit = currentXPos > _upperLimit;
                    var isBelowLowerLimit = currentXPos < _lowerLimit;

                    var isOverLimit = isOverUpperLimit || isBelowLowerLimit;

                    if (isOverLimit)
                    {
                        if (_rigidbody.velocity.x > 0 && isOverUpperLimit)
                        {
                            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x*-1, 0);
                        }
                        else if (_rigidbody.velocity.x < 0 && isBelowLowerLimit)
                        {
                            _rigidbody.velocity = new Vector2(_rigidbody.velocity.x*-1, 0);
                        }
                    }
                }
            }
        }

        private void ChangeVelocity() //Changes direction depending on configuration
        {
            // A block that moves from the start heads along Direction at Speed; a touch-activated
            // block that has not been touched is held at zero.
            if ((ActivateOnTouch && _touched) || !ActivateOnTouch)
            {
                if (Direction == Direction.DOWN)
                {
                    _rigidbody.velocity = Vector2.down*Speed;
                }
                else if (Direction == Direction.UP)
                {
                    _rigidbody.velocity = Vector2.up*Speed;
                }
                else if (Direction == Direction.LEFT)
                {
                    _rigidbody.velocity = Vector2.left*Speed;
                }
                else
                {
                    _rigidbody.velocity = Vector2.right*Speed;
                }
            }
            else
            {
                _rigidbody.velocity = Vector2.zero;
            }
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            // The first player collision on a touch-activated block sets it moving; later
            // collisions change nothing.
            if (coll.collider.gameObject.tag == "Player" && !_touched && ActivateOnTouch)
            {
                _touched = true;
                ChangeVelocity();
            }
        }
    }
}
