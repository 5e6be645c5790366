/*
 * Falls at 10 units per second and destroys itself on any trigger contact. It takes 10 health from
 * the player when the contact is the player.
 */
using UnityEngine;
using Assets.Scripts.GlobalScripts;

namespace Assets.Scripts.LevelScripts {
	public class DownwardsBulletScript : MonoBehaviour {

		Rigidbody2D _rigidbody2D;

		// Use this for initialization
		void Start() {
			_rigidbody2D = GetComponent<Rigidbody2D>();
			_rigidbody2D.velocity = Vector2.down * 10;
		}

		void OnTriggerEnter2D(Collider2D other) {
			if(other.tag == "Player") {
					GameManager.Instance.ChangePlayerHealth(-10);
				}

			Destroy(gameObject);
		}
	}
}
