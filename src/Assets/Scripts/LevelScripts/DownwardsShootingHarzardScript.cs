/*
 * Drops a bullet below itself every 0.8 s, with each Shoot scheduling the next. Touching the
 * player or a bullet destroys it.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.LevelScripts {
	public class DownwardsShootingHarzardScript : MonoBehaviour {
		public GameObject Bullet;

		// Use this for initialization
		void Start() {
			Shoot();
		}

		private void Shoot() {

			// Random.Range with int arguments excludes the maximum, so the x offset is 0 or 1.
			Instantiate(Bullet, new Vector3(gameObject.transform.position.x + UnityEngine.Random.Range(0, 2), gameObject.transform.position.y - 1, 0), Quaternion.identity);
			Invoke("Shoot", 0.8f);

		}

		void OnTriggerEnter2D(Collider2D other) {
			if(other.tag == "Player" || other.tag == "Bullet") {
					Destroy(gameObject);
				}
		}
	}
}
