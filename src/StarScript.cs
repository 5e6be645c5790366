/*
 * Resets a collectible star to its layout position on each enable. While the Magnet power-up and
 * the SUCK_POWER_AND_STARS talent are both active, it is pulled toward the player from within 6
 * units. Touching the player reports the collection and destroys the star.
 */
using Assets.Scripts;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.Enums;
using UnityEngine;
using System.Linq;

public class StarScript : MonoBehaviour {
    private Rigidbody2D _rigidbody;
    Vector2 _initialPosition;

    void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _initialPosition = transform.localPosition;
    }

    void OnEnable()
    {
        transform.localPosition = _initialPosition; //Can be used again after restart/continue
    }

	// Update is called once per frame
	void Update ()
	{
	    if (GameManager.Instance.GetActivePowerUps().Contains(PowerUp.Magnet) 
            && GameManager.Instance.GetActiveMagnetTalents().Contains(MagnetTalent.SUCK_POWER_AND_STARS))
	    {
	        Vector3 playerPosition = GameManager.Instance.Player.transform.position;
	        Vector3 deltaPosition = playerPosition - gameObject.transform.position;

	        if (deltaPosition.magnitude > 6)
	            return;
            // The velocity is the direction to the player scaled to length 3. Example: a delta of
            // (4, 3) has magnitude 5, which is within range, and becomes (0.8, 0.6) times 3 =
            // (2.4, 1.8).
            _rigidbody.velocity = deltaPosition;
	        _rigidbody.velocity = _rigidbody.velocity.normalized;
	        _rigidbody.velocity *= 3;

	        if (playerPosition.x > gameObject.transform.position.x) //If player is behind
	        {
	            // This gives a speed of 15 instead of 3 when the player's x is greater than the
	            // star's.
	            _rigidbody.velocity *= 5;
	        }
	    }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            GameManager.Instance.StarCollected();
            Destroy(gameObject);
        }
    }
}
