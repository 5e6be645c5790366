/*
 * Flies a text object in from the right at 20 units per second and parks it at the camera's x
 * between 0.5 s and 1 s. It then sends the object off to the left again and destroys it at 3 s.
 * Start schedules all three timed steps with Invoke.
 */
using UnityEngine;

namespace Assets.Scripts.LevelScripts {
	public class AmazingTextScript : MonoBehaviour {

		Rigidbody2D _rigidbody;
		bool _stopped;
		bool _onWayOut;
		GameObject _camera;
		Vector2 _movementVector;

		// Use this for initialization
		void Start () {
			_camera = GameObject.Find("Main Camera");
			_movementVector = Vector2.left * 20;
			_rigidbody = GetComponent<Rigidbody2D>();
			_rigidbody.velocity = _movementVector;
			Invoke("Stop", 0.5f);
			Invoke("StartUp", 1f);
			Invoke("KillSelf", 3f);
		}

		private void Stop() {
			_rigidbody.velocity = Vector2.zero;
			_stopped = true;
		}

		void Update() {
			if(_stopped) {
					// While parked, the object follows the camera horizontally every frame.
					transform.position = new Vector3(_camera.gameObject.transform.position.x, transform.position.y, 0);
				}
			else if(!_onWayOut) {
					if(transform.position.x < _camera.gameObject.transform.position.x) {
							_rigidbody.velocity = Vector2.zero;
							transform.position = new Vector3(_camera.gameObject.transform.position.x, transform.position.y, 0);
						}
				}
		}

		void StartUp() {
			_stopped = false;
			_rigidbody.velocity = _movementVector;
			_onWayOut = true;
		}

		private void KillSelf() {
			Destroy(gameObject);
		}
	}
}
