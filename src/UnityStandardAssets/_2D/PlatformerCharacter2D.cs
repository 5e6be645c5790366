using System;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.LevelScripts;
using Assets.Scripts.Model;
using UnityEngine;

namespace UnityStandardAssets._2D
{
    public class PlatformerCharacter2D : MonoBehaviour
    {
        const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
        const float k_CeilingRadius = .01f; // Radius of the overlap circle to determine if the player can stand up
        [SerializeField]
        private bool m_AirControl; // Whether or not a player can steer while jumping;
        [SerializeField]
        private LayerMask m_WhatIsGround; // A mask determining what is ground to the character

        public bool IsAlive { get; set; }

        public bool DoingHeadstart { get; private set; }

        /// <summary>
        /// Freezes the character in place, keeping its velocity so AfterStop can restore it;
        /// gravity comes back as 3, not as the scale it had before.
        /// </summary>
        public void Stop()
        {
            _tmpVelocity = m_Rigidbody2D.velocity;

            // The destroyer is looked up once by tag and cached; it is zeroed only on the first
            // lookup, not on later calls.
            if (Destroyer == null)
            {
                Destroyer = GameObject.FindGameObjectWithTag("VisibleDestroyer");
                if (Destroyer != null)
                    Destroyer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }

            _tmpGravity = 3;
            m_Rigidbody2D.gravityScale = 0;
            m_Rigidbody2D.velocity = new Vector2(0f, 0f);
            _stopped = true;

            //Stop visible destroyer visibility, so no extra visibility changes occur
            if (Destroyer != null)
                Destroyer.GetComponent<VisibleDestroyerScript>().Stop();
        }

        /// <summary>
        /// Undoes Stop only if Stop ran; the menu character and repeat calls leave the body
        /// untouched.
        /// </summary>
        public void AfterStop()
        {
            if (!MenuCharacter)
                if (_stopped)
                {
                    m_Rigidbody2D.gravityScale = _tmpGravity;
                    if (Destroyer == null)
                        Destroyer = GameObject.FindGameObjectWithTag("VisibleDestroyer");

                    if (Destroyer != null)
                        Destroyer.GetComponent<VisibleDestroyerScript>().AfterStop();

                    // Velocity is restored after gravity and the destroyer are resumed, so the run
                    // carries on at the speed it had when frozen.
                    m_Rigidbody2D.velocity = _tmpVelocity;

                    _stopped = false;
                }
        }

        [SerializeField]
        private float m_MaxSpeed = 10f; // The fastest the player can travel in the x axis.
        [SerializeField]
        private float m_JumpForce = 400f; // Amount of force added when the player jumps.
        [SerializeField, Range(0, 2)]
        private float m_CrouchSpeed = .36f; // Amount of maxSpeed applied to crouching movement. 1 = 100%

        /// <summary>
        /// These fields are static, so every instance shares one rigidbody, animator and state, and
        /// the last instance to run Awake owns them.
        /// </summary>
        private static Transform m_GroundCheck;    // A position marking where to check if the player is grounded.
        private static Transform m_CeilingCheck;   // A position marking where to check for ceilings
        private static bool m_Grounded;            // Whether or not the player is grounded.
        private static Animator m_Anim;            // Reference to the player's animator component.
        private static Rigidbody2D m_Rigidbody2D;
        private static bool m_FacingRight = true;  // For determining which way the player is currently facing.

        private static bool _doubleJumped = false;
        private static bool _poweredToGroundBefore = false;
        private static float _extraSpeedTime = 0;
        private static Vector3 _lastPosition;
        private SpriteRenderer _renderer;
        private bool _crouchLastFrame = false;
        public Shader GrayShader;
        private float _lastPositionPointCounted;
        private float _goldTimer;
        private float _headStartTimer = 0;
        private float _immuneSpeed;
        private BoxCollider2D _deathCollider;
        public BoxCollider2D TopCollider;
        public GameObject FireRain;
        private bool _insideAnObjectOnDeath;
        private static float _tmpGravity;
        private static Vector2 _tmpVelocity;
        private static bool _stopped = false;
        private bool _alphaGoingUp;
        public GameObject Destroyer;

        public GameObject JetShoeAnimationObject;

        private void Awake()
        {
            // _stopped is static and would otherwise carry over from an earlier scene and block
            // movement.
            _stopped = false;
            if (!MenuCharacter)
            {
                // Setting up references.
                m_GroundCheck = transform.Find("GroundCheck");
                m_CeilingCheck = transform.Find("CeilingCheck");
                m_Anim = GetComponent<Animator>();
                m_Rigidbody2D = GetComponent<Rigidbody2D>();
                _lastPosition = transform.position;
                _renderer = GetComponent<SpriteRenderer>();
                IsAlive = true;

                //Do this in awake, so it will be disabled from the start
                if (FireRain == null)
                {
                    var camera = GameObject.FindWithTag("MainCamera");
                    var script = camera.GetComponentInChildren<AcidRainScript>();
                    FireRain = script.gameObject;
                    FireRain.SetActive(false);
                }
            }
        }

        public bool MenuCharacter;

        private Vector2 _goToPosition;
        private bool _flying;
        private int _flyingTime;
        private float _flyingCounter;

        /// <summary>
        /// Physics tick: while a safe-spot move is under way only the blink and the glide run, and
        /// normal grounding and scoring are skipped.
        /// </summary>
        void FixedUpdate()
        {
            if (MenuCharacter)
                return;

            // The headstart timer counts down here; while it stays above zero a safe place trigger
            // does not end a headstart.
            if (_headStartTimer > 0)
                _headStartTimer -= Time.deltaTime;

            // A nonzero target means the character is being carried to a safe spot after a lost
            // life or a headstart.
            if (_goToPosition != Vector2.zero)
            {

                if (!IsAlive) // Die aniamtion
                {
                    // Alpha falls by 0.05 each tick to below 0.3, then rises back to 1, a blink of
                    // about 28 ticks.
                    if (!_alphaGoingUp)
                    {
                        _renderer.color = new Color(0, 0, 0, _renderer.color.a - 0.05f);
                        if (_renderer.color.a < 0.3f)
                            _alphaGoingUp = true;
                    }
                    else
                    {
                        _renderer.color = new Color(0, 0, 0, _renderer.color.a + 0.05f);
                        if (_renderer.color.a >= 1f)
                            _alphaGoingUp = false;

                    }
                }

                else // Headstart aniamtion
                {
                    if (!_alphaGoingUp)
                    {
                        _renderer.color = new Color(0, 1, 0, _renderer.color.a - 0.05f);
                        if (_renderer.color.a < 0.3f)
                            _alphaGoingUp = true;
                    }
                    else
                    {
                        _renderer.color = new Color(0, 1, 0, _renderer.color.a + 0.05f);
                        if (_renderer.color.a >= 1)
                            _alphaGoingUp = false;

                    }

                    // A headstart still pays one point per 0.5 units travelled in x.
                    float pointsGained = transform.position.x - _lastPositionPointCounted;
                    if (pointsGained >= 0.5f)
                    {
                        GameManager.Instance.IncreasePlayerScore(1);
                        _lastPositionPointCounted = transform.position.x;
                    }
                }

                //Past x pos, keep moving straight forward
                if (transform.position.x > _goToPosition.x)
                {
                    m_Rigidbody2D.velocity = new Vector2(_immuneSpeed, 0);
                }

                //Stop falling
                if (transform.position.y > 5)
                {
                    m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, 0);
                }

                return; //Get out here
            }

            if (_stopped)
                return;

            #region Flying
            if (_flying)
            {
                // While flying the double jump is reset every tick, so jumps can repeat.
                _doubleJumped = false;
                _flyingCounter += Time.deltaTime;
                if (_flyingCounter > _flyingTime)
                {
                    _flying = false;
                }
            }
            #endregion

            // Grounded is cleared each tick and set again only by a hit on a GroundEnv or
            // NoneGroundEnv collider inside the mask.
            m_Grounded = false;

            // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
            Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject.tag == "GroundEnv" || colliders[i].gameObject.tag == "NoneGroundEnv")
                {
                    m_Grounded = true;
                    _doubleJumped = false;
                    _poweredToGroundBefore = false;
                    break;
                }
            }
            m_Anim.SetBool("Ground", m_Grounded);

            // Set the vertical animation
            m_Anim.SetFloat("vSpeed", m_Rigidbody2D.velocity.y);


            //Calculate points counted
            float pointsGained2 = transform.position.x - _lastPositionPointCounted;
            if (pointsGained2 >= 0.5f)
            {
                GameManager.Instance.IncreasePlayerScore(1);
                _lastPositionPointCounted = transform.position.x;
            }

            _lastPosition = transform.position;
        }

        #region Save

        public Vector2 GetCharacterVelocity()
        {
            return m_Rigidbody2D.velocity;
        }

        #endregion


        /// <summary>
        /// Applies one step of input; move is a direction factor scaled by max speed and
        /// _speedModifier.
        /// </summary>
        public void Move(float move, bool crouch, bool jump, bool extraSpeed, float _speedModifier)
        {
            if (_stopped || MenuCharacter)
                return;

            float tmpMaxSpeed = m_MaxSpeed;

            // An extra-speed trigger keeps 1.5 times speed for 0.7 seconds after it starts, then
            // the timer runs out.
            _extraSpeedTime -= Time.deltaTime;
            if (extraSpeed || _extraSpeedTime > 0)
            {
                m_MaxSpeed *= 1.5f;
                if (_extraSpeedTime <= 0)
                    _extraSpeedTime = 0.7f;
            }
            // If crouching, check to see if the character can stand up
            if (!crouch && m_Anim.GetBool("Crouch"))
            {
                // If the character has a ceiling preventing them from standing up, keep them crouching
                Collider2D[] colliders = Physics2D.OverlapCircleAll(m_CeilingCheck.position, k_CeilingRadius, m_WhatIsGround);
                for (int i = 0; i < colliders.Length; i++)
                {
                    if (colliders[i].tag == "GroundEnv")
                    {
                        crouch = true;
                    }
                }
            }

            // Set whether or not the character is crouching in the animator
            m_Anim.SetBool("Crouch", crouch);

            // The slide objective fires once per grounded crouch, not on every frame the crouch is
            // held.
            if (crouch && !_crouchLastFrame && m_Grounded)
            {
                _crouchLastFrame = true;
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.SLIDE);
            }

            if (!crouch)
                _crouchLastFrame = false;

            m_Anim.SetFloat("Speed", m_Rigidbody2D.velocity.x);

            //only control the player if grounded or airControl is turned on
            if (m_Grounded || m_AirControl)
            {
                // Reduce the speed if crouching by the crouchSpeed multiplier
                float crouchSpeed = m_CrouchSpeed;
                // In the air, crouching does not slow the character.
                if (!m_Grounded)
                    crouchSpeed = 1;

                move = (crouch ? move * crouchSpeed : move);

                // Shrinking the top collider to zero lets a grounded slide pass under low
                // obstacles.
                if (m_Grounded && crouch)
                    TopCollider.size = Vector2.zero;
                else
                    TopCollider.size = new Vector2(0.5123952f, 0.7578943f);

                m_Rigidbody2D.velocity = new Vector2(move * m_MaxSpeed * _speedModifier, m_Rigidbody2D.velocity.y);
               
                if (_flying)
                {
                    m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x * 1.2f, m_Rigidbody2D.velocity.y);
                }
                // if the input is moving the player right and the player is facing left...
                if (move > 0 && !m_FacingRight)
                {
                    Flip();
                }
                // otherwise if the input is moving the player left and the player is facing right...
                    // ... flip the player.
                else if (move < 0 && m_FacingRight)
                {
                    Flip();
                }
            }

            //Power the player down
            if (!m_Grounded && crouch && !_poweredToGroundBefore)
            {
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, m_Rigidbody2D.velocity.y - 10);
                _poweredToGroundBefore = true;
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.POWERED_TO_GROUND);
            }
            
            #region Jump

            // If the player should jump...
            if (m_Grounded || !_doubleJumped || _flying)
            {
                if (jump)
                {
                    if (!m_Grounded)
                    {

                        _doubleJumped = true;
                        Broadcaster.Instance.QuestObjectiveTriggered(QuestType.DOUBLE_JUMP);
                    }
                    else // Always code grounded = false always when jumps
                    {
                        m_Grounded = false;

                    }

                    if (_flying && jump)
                    {
                        Broadcaster.Instance.QuestObjectiveTriggered(QuestType.FLY);
                        JetShoeAnimationObject.SetActive(false);
                        // Turning the object off and on again restarts its jet shoe animation.
                        JetShoeAnimationObject.SetActive(true);
                    }

                    Broadcaster.Instance.QuestObjectiveTriggered(QuestType.JUMP);

                    m_Anim.SetBool("Ground", false);
                    // Add a vertical force to the player.
                    m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, 0);
                    m_Rigidbody2D.AddForce(new Vector2(0, m_JumpForce));
                }
            }
            #endregion

            _goldTimer += Time.deltaTime;
            // The golden jump talent drops a coin every 0.3 seconds in the air, placed 1.5 units
            // along the direction of motion.
            if (!m_Grounded && GameManager.Instance.GetActiveDoubleCoinTalents().Contains(DoubleCoinsTalent.GOLDEN_JUMP) && _goldTimer > 0.3)
            {
                var coin = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                var direction = new Vector3(m_Rigidbody2D.velocity.x, m_Rigidbody2D.velocity.y, 0);
                direction.Normalize();
                direction *= 1.5f;
                coin.SetActive(true);
                coin.transform.position = new Vector3(gameObject.transform.position.x + direction.x, gameObject.transform.position.y + direction.y, 0);
                coin.transform.rotation = Quaternion.identity;
                _goldTimer = 0;
            }

            // Restores the base speed so the 1.5 boost applies only to this step and never adds
            // up.
            m_MaxSpeed = tmpMaxSpeed;
           
        }

        private void Flip()
        {
            // Switch the way the player is labelled as facing.
            m_FacingRight = !m_FacingRight;

            // Multiply the player's x local scale by -1.
            Vector3 theScale = transform.localScale;
            theScale.x *= -1;
            transform.localScale = theScale;
        }

        /// <summary>
        /// Starts the lost-life sequence: freezes the character, makes it non-colliding and
        /// kinematic, then carries it to a safe spot at speed 20.
        /// </summary>
        internal void PlayDieAnimation()
        {
            IsAlive = false;

            Stop();

            _immuneSpeed = 20f;

            //Stop or jumping animation
            m_Anim.SetFloat("vSpeed", 0);

            // In the tutorial the same steps wait until the dialog is confirmed.
            if (GameManager.Instance.GameState == GameStates.InTutorial)
            {
                ModalManager.Instance.ShowDialog("Life Lost", "When you fall down holes or are hit by enemies or hazards you will lose a life. Then you will be safely moved to the nearest safe place and continue until you reach 0 hearts in the upper right corner.", "Understood", () =>
                {
                    //Disable collision untill safe again
                    var collider2Ds = GetComponents<Collider2D>();
                    foreach (var collider2D in collider2Ds)
                    {
                        // The tag "Nothing" stops enemies and bullets from treating these
                        // colliders as the player.
                        collider2D.tag = "Nothing";
                    }

                    //Create a deathcollider, so the character will not destroy the invisible destroyer, if in a hole
                    _deathCollider = gameObject.AddComponent<BoxCollider2D>();
                    _deathCollider.isTrigger = true;

                    m_Rigidbody2D.isKinematic = true;

                    IsAlive = false;

                    // GoToSafeLocation is delayed by 0.2 seconds.
                    Invoke("GoToSafeLocation", 0.2f); //have to wait because otherwise it freezes...
                });
            }
            else
            {
                //Disable collision untill safe again
                var collider2Ds = GetComponents<Collider2D>();
                foreach (var collider2D in collider2Ds)
                {
                    collider2D.tag = "Nothing";
                }

                //Create a deathcollider, so the character will not destroy the invisible destroyer, if in a hole
                _deathCollider = gameObject.AddComponent<BoxCollider2D>();
                _deathCollider.isTrigger = true;

                m_Rigidbody2D.isKinematic = true;

                IsAlive = false;

                Invoke("GoToSafeLocation", 0.2f); //have to wait because otherwise it freezes...
            }
        }

        /// <summary>
        /// Aims 8 units ahead at y = 3 and sets the velocity toward that point at _immuneSpeed.
        /// </summary>
        private void GoToSafeLocation()
        {
            _goToPosition = new Vector2(transform.position.x + 8, 3);

            var posMax = transform.worldToLocalMatrix * new Vector3(transform.position.x, transform.position.y + 3, 0);
            // Compares a local-space height against screen pixels to cap the target height.
            if (posMax.y > Screen.height)
            {
                var max = transform.localToWorldMatrix * new Vector3(transform.position.x, Screen.height, 0);
                _goToPosition = new Vector2(transform.position.x + 8, max.y);
            }
            
            var direction = new Vector2(8, _goToPosition.y - transform.position.y);
            direction.Normalize();

            m_Rigidbody2D.velocity = direction * _immuneSpeed;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.name == "Roof")
            {
                m_Rigidbody2D.velocity = new Vector2(9, -1);
            }

            // Reaching a safe place ends a death move at once, but ends a headstart only once its
            // timer has run out.
            if (other.name.Contains("SafePlaceTrigger"))
            {
                if (!IsAlive || _headStartTimer <= 0)
                {
                    DoingHeadstart = false;
                    _goToPosition = Vector2.zero;
                    m_Rigidbody2D.isKinematic = false;
                    StopDieAnimation();
                }
            }
            else
            {
                _insideAnObjectOnDeath = true;
            }
        }

        void OnTriggerStay2D(Collider2D other)
        {
            _insideAnObjectOnDeath = true;
        }

        void OnTriggerExit2D(Collider2D other)
        {
            _insideAnObjectOnDeath = false;
        }
        
        /// <summary>
        /// Undoes the death or headstart setup: player tags back, trigger collider removed, colour
        /// reset and motion resumed.
        /// </summary>
        internal void StopDieAnimation()
        {
            m_Anim.SetFloat("vSpeed", m_Rigidbody2D.velocity.y);
            //Enable collision
            var collider2Ds = GetComponents<Collider2D>();
            foreach (var collider2D in collider2Ds)
            {
                collider2D.tag = "Player";
            }

            Destroy(_deathCollider);
            _deathCollider = null;
            _renderer.color = new Color(1,1,1,1);
            IsAlive = true;
            _headStartTimer = 0;
            AfterStop();
        }

        /// <summary>
        /// v is a duration in seconds, compared against the summed deltaTime.
        /// </summary>
        internal void Fly(int v)
        {
            _flying = true;
            _flyingTime = v;
            _flyingCounter = 0;
        }

        internal void StartNuke()
        {
            Broadcaster.Instance.QuestObjectiveTriggered(QuestType.NUKE);
            Nuke.GetComponent<NukeScript>().StartNuke();
        }

        /// <summary>
        /// Carries the player forward at speed without collisions; repeat calls add their durations
        /// together.
        /// </summary>
        internal void HeadStart(int duration = 3, int speed = 40)
        {
            DoingHeadstart = true;
            Stop();

            //Stop or jumping animation
            m_Anim.SetFloat("vSpeed", 0);

            //Disable collision untill safe again
            var collider2Ds = GetComponents<Collider2D>();
            foreach (var collider2D in collider2Ds)
            {
                collider2D.tag = "Nothing";
            }

            //Create a deathcollider, so the character will not destroy the invisible destroyer, if in a hole
            Destroy(_deathCollider);
            _deathCollider = gameObject.AddComponent<BoxCollider2D>();
            _deathCollider.isTrigger = true;

            m_Rigidbody2D.isKinematic = true;
            // Adds rather than sets, so stacked headstarts last longer.
            _headStartTimer += duration;
            _immuneSpeed = speed;

            GoToSafeLocation();
        }

        public GameObject BlackHole;

        internal void StartRainFire()
        {
            FireRain.SetActive(true);
        }

        public GameObject Nuke;
    }
}
