/*
 * Moves a body at a constant Speed in random directions and turns its sprite to face the motion.
 * Awake picks the first direction, stores the start position and ignores collisions with
 * Container's box. OnEnable puts the object back at that position. FixedUpdate picks a new
 * direction every 2 seconds and re-aims the sprite every step.
 */
using UnityEngine;

public class WormWalkScript : MonoBehaviour {

	public Rigidbody2D Rigidbody;
	public GameObject Container;
	public float Speed;

	private float _timer = 0f;
	private Vector2 _initialPosition;

	/// <summary>
	/// Awake runs before the first OnEnable, so the stored start position is set even then; each
	/// later re-enable resets the body there.
	/// </summary>
	void OnEnable()
	{
		this.transform.localPosition = this._initialPosition;
	}

	void Awake()
	{
		// Each component lies in -5..4. If both come out 0, the normalized vector stays zero and
		// the body starts at rest.
		int n = Random.Range(0, 10) - 5;
		int m = Random.Range(0, 10) - 5;
		this.Rigidbody.velocity = new Vector2(n, m);
		this.Rigidbody.velocity = this.Rigidbody.velocity.normalized;
		this.Rigidbody.velocity *= this.Speed;
		this._initialPosition = this.transform.localPosition;
		BoxCollider2D boxcol = this.Container.GetComponent<BoxCollider2D>();
		// Prevents the body from colliding with its own Container's box.
		Physics2D.IgnoreCollision(boxcol, this.GetComponent<BoxCollider2D>());
		
		float angle = Mathf.Atan2(this.Rigidbody.velocity.y, this.Rigidbody.velocity.x) * Mathf.Rad2Deg;
		this.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

		// Aiming left would leave the sprite upside down, so it is flipped 180 degrees about X.
		if(this.Rigidbody.velocity.x < 0f)
		{
			this.transform.Rotate(new Vector3(180f, 0f, 0f));
		}
	}

	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts physics
		// time.
		this._timer += Time.deltaTime;
		if(_timer > 2f)
		{
			_timer = 0f;
			// A coin flip: branch 0 favours horizontal motion (x in -10..9, y in -5..4), and the
			// other branch favours vertical motion.
			int n = Random.Range(0, 2);
			if(n == 0)
			{
				this.Rigidbody.velocity = new Vector2(Random.Range(-10, 10), Random.Range(-5, 5));
				this.Rigidbody.velocity = this.Rigidbody.velocity.normalized;
				this.Rigidbody.velocity *= this.Speed;
			}
			else
			{
				this.Rigidbody.velocity = new Vector2(Random.Range(-5, 5), Random.Range(-10, 10));
				this.Rigidbody.velocity = this.Rigidbody.velocity.normalized;
				this.Rigidbody.velocity *= this.Speed;
			}
		}
		// Re-aims every step, not only when the direction changes, because collisions can alter
		// the velocity in between.
		float angle = Mathf.Atan2(this.Rigidbody.velocity.y, this.Rigidbody.velocity.x) * Mathf.Rad2Deg;
		this.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

		if(this.Rigidbody.velocity.x < 0f)
		{
			this.transform.Rotate(new Vector3(180f, 0f, 0f));
		}
	}
}
