/*
 * Makes a level object destructible: it takes damage from both collisions and trigger entries,
 * breaks once its health reaches zero, and switches itself off shortly afterwards. Damage flows
 * through LoseHealth into CheckForDeath, where _triggered makes the quest broadcast and the
 * destroy animation happen once. Update then counts 0.35 seconds before deactivating, and OnEnable
 * restores position, health and animation so the same object can be reused. A name containing
 * Movable selects the other animation pair and makes the object immune to the bubble.
 */
using System;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.LevelScripts
{
    public class KillableEnvironmentScript : MonoBehaviour, IStoppableEnvironment
    {
        public int StartHealth = 1;
        public Sprite InitialSprite;
        private int _currentHealth;
        private Animator _animator;
        /// <summary>
        /// Captured in Awake, which runs before the first OnEnable, so every enable moves the
        /// object back to where it started.
        /// </summary>
        private Vector3 _initialPosition;
        private bool _triggered;
        private double _timer;

        void Awake()
        {
            _animator = GetComponent<Animator>();
            _currentHealth = StartHealth;
            _initialPosition = transform.localPosition;
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            // The bubble deals 10 damage only while its sprite is not fully transparent; a
            // StartHealth of 10 or less is then destroyed at once.
            if (collision.gameObject.name == "InvinsibleBubbleOnBoy"  && !name.Contains("Movable"))
            {
                if (collision.gameObject.GetComponent<SpriteRenderer>().color.a != 0)
                {
                    LoseHealth(10);
                }
            }
            // Bullets fired at the player are ignored; every other bullet deals 1.
            if (collision.gameObject.tag == "Bullet" && !collision.gameObject.GetComponent<CharacterScripts.ShotScript>().TargetPlayer)
            {
                LoseHealth(1);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {

            if (other.name == "InvinsibleBubbleOnBoy" && !name.Contains("Movable"))
            {
                if (other.GetComponent<SpriteRenderer>().color.a != 0)
                {
                    LoseHealth(10);
                }
            }
            if (other.tag == "Bullet" && !other.GetComponent<CharacterScripts.ShotScript>().TargetPlayer)
            {
                LoseHealth(1);
            }
        }

        /// <summary>
        /// Health may go below zero; CheckForDeath only tests for zero or less.
        /// </summary>
        public void LoseHealth(int i)
        {
            _currentHealth -= i;

            CheckForDeath();
        }

        private void CheckForDeath()
        {
            // _triggered makes later hits after destruction do nothing.
            if (_currentHealth <= 0 && !_triggered)
            {
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.KILLABLE_TERRAIN_DESTROYED);
                if (gameObject.name.Contains("Movable"))
                {
                    _animator.Play("KillableMovableAnim");
                }
                else
                {
                    _animator.Play("Box1Destroy");
                }
                _triggered = true;
            }
        }

        void OnEnable()
        {
            transform.localPosition = _initialPosition;
            _currentHealth = StartHealth;
            _triggered = false;
            _timer = 0;
            if (gameObject.name.Contains("Movable"))
            {
                _animator.Play("KillableMovableStable");
            }
            else
            {
                _animator.Play("Killable1Stable");
            }
        }

        void Update()
        {
            if (_triggered)
            {
                _timer += Time.deltaTime;
                // Example: at 60 frames per second, about 21 frames pass before deactivation.
                if (_timer >= 0.35)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void Stop()
        {
            // Stop and StartAgain only touch gravity, and do nothing when no Rigidbody2D is
            // attached; velocity is left unchanged.
            var rb = GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.gravityScale = 0;
            }
        }

        public void StartAgain()
        {
            var rb = GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.gravityScale = 1;
            }
        }

    }
}
