using UnityEngine;
using Assets.Scripts.Model;
using Assets.Scripts.GlobalScripts.Broadcasting;

namespace Assets {
	/// <summary>
	/// Button that tells its door system it was pushed when the player touches it.
	/// </summary>
	public class DoorOpenerScript : MonoBehaviour {

		DoorSystemScript _doorSystemScript;

		void OnTriggerEnter2D(Collider2D other) {
			if(other.tag == "Player") {
				Broadcaster.Instance.QuestObjectiveTriggered(QuestType.DOOR_SYSTEM_OPENED);
					// RegisterScript must run before the first contact; the door system does this
					// in its Awake.
					_doorSystemScript.ButtonPushed(_doorSystemScript.DoorOpenerButton2 == gameObject ? 2 : 1);

				}
		}

		/// <summary>
		/// The door system this button reports to, with its own button number.
		/// </summary>
		public void RegisterScript(DoorSystemScript script) {
			_doorSystemScript = script;
		}
	}
}
