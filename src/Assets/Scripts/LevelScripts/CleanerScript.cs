/*
 * A trigger zone that removes whatever enters it. The player ends the game. Collectables and
 * filling sprites are only deactivated. Any other object is unregistered from GameManager and then
 * deactivated.
 */
using UnityEngine;
using Assets.Scripts.GlobalScripts;

namespace Assets.Scripts.LevelScripts {
	public class CleanerScript : MonoBehaviour {


		private void OnTriggerEnter2D(Collider2D other) {
			EnvironmentScript env = other.GetComponentInParent<EnvironmentScript>();

			// Don't clean up if barrier is tilted
			if(env != null && env.Tilted) {
					return;
				}

			// EndGame does not leave this method, so the player's object continues through the
			// removal branches below.
			if(other.tag == "Player") {
				GameManager.Instance.EndGame();
			}

			//Ugly
			if(other.name == "VisibleDestroyer") {
					return;
				}

			if(other.tag == "Collectable" || other.tag == "FillingSprites") {
					other.gameObject.SetActive(false);
				}
			else if(other.gameObject.transform.parent) {
					if(other.gameObject.transform.parent.transform.parent) {
							GameManager.Instance.UnregisterObject(other.gameObject.transform.parent.transform.parent.gameObject);
							other.gameObject.transform.parent.transform.parent.gameObject.SetActive(false);
						}
					else {
							GameManager.Instance.UnregisterObject(other.gameObject.transform.parent.gameObject);
							other.gameObject.transform.parent.gameObject.SetActive(false);
						}
				}
			else {
					GameManager.Instance.UnregisterObject(other.gameObject);
					other.gameObject.SetActive(false);
				}
		}
	}
}
