/*
 * Makes a hazard that grows and shrinks by 5% per physics step between limits set relative to its
 * starting size. It keeps its circle collider matched to the sprite. It destroys itself after
 * hurting the player or being hit by a bullet.
 */
using Assets.Scripts.GlobalScripts;
using UnityEngine;

namespace Assets.Scripts.LevelScripts
{
    public class PulsingKillerHazardScript : MonoBehaviour
    {
        private float _startScale;        
        private CircleCollider2D _collider;
        private SpriteRenderer _renderer;

        public float MaxScale = 2;
        public float MinScale = .5f;

        private bool _increasing = true;

        private void Start()
        {            
            _startScale = gameObject.transform.localScale.x;
            // The inspector values are factors of the start scale. A start scale of 2 with the
            // defaults gives MaxScale 4 and MinScale 1.
            MaxScale = MaxScale*_startScale;
            MinScale = MinScale*_startScale;
            _collider = GetComponent<CircleCollider2D>();
            _renderer = GetComponent<SpriteRenderer>();
        }

        private void FixedUpdate()
        {
            // Direction flips only after a limit is passed, so the scale can overshoot either
            // limit by up to one 5% step.
            if (gameObject.transform.localScale.x > MaxScale)
            {
                _increasing = false;
            }
            if (gameObject.transform.localScale.x < MinScale)
            {
                _increasing = true;
            }
            if (_increasing)
            {
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * 1.05f,
                    gameObject.transform.localScale.y * 1.05f, 1);
            }
            else
            {
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x * .95f,
                    gameObject.transform.localScale.y * .95f, 1);
            }
            // Sprite bounds and collider radius are both in local space, so the transform's scale
            // enlarges them together.
            _collider.radius = _renderer.sprite.bounds.extents.x;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Player")
            {
                GameManager.Instance.ChangePlayerHealth(-1);
                // The player loses one health, and the hazard is destroyed so it can hit only
                // once.
                Destroy(gameObject);
            }
            else if (other.tag == "Bullet")
            {
                // A bullet destroys the hazard; the bullet itself is not handled here.
                Destroy(gameObject);
            }
        }
    }
}
