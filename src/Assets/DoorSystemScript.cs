/*
 * Drives a sliding door that opens when one of one or two buttons is pressed. Each button's
 * DoorOpenerScript calls ButtonPushed, which sets a pushed flag and swaps the button for its used
 * version. Every frame, Update reads those flags and pushes the door's Rigidbody2D along
 * SlideDirection until it reaches _endPosition, which lies LengthOfSlide units from where the door
 * started. OnEnable puts the door and buttons back at the start positions that Awake saved and
 * clears the flags, so one instance can be reused.
 */
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets {
	public class DoorSystemScript : MonoBehaviour, Scripts.IStoppableEnvironment {

		/// <summary>
		/// The first button and its used version are required, because Awake and OnEnable use them
		/// without null checks. DoorOpenerButton must also carry a DoorOpenerScript.
		/// </summary>
		public GameObject DoorOpenerButton;
		public GameObject DoorOpenerButtonUsed;
		/// <summary>
		/// The second pair is optional. When DoorOpenerButton2 is set, DoorOpenerButton2Used must
		/// be set too, because Awake and OnEnable then read its transform.
		/// </summary>
		public GameObject DoorOpenerButton2;
		public GameObject DoorOpenerButton2Used;
		/// <summary>
		/// Door must carry a Rigidbody2D, since all movement comes from setting that body's
		/// velocity.
		/// </summary>
		public GameObject Door;
		public Direction SlideDirection = Direction.UP;

		/// <summary>
		/// LengthOfSlide is in local units from the closed position. SlideSpeed is in units per
		/// second.
		/// </summary>
		public float LengthOfSlide = 4f;
		public float SlideSpeed = 3.0f;

		Rigidbody2D _doorRigidBody;
		DoorOpenerScript _doorOpenerScript;
		DoorOpenerScript _doorOpener2Script;
		bool _buttonPushed;
		bool _button2Pushed;
		/// <summary>
		/// Open-position target. Update compares only the axis that SlideDirection uses.
		/// </summary>
		Vector3 _endPosition;
		Vector3 _doorInitialPosition;
		/// <summary>
		/// Start positions are saved once in Awake and restored by every OnEnable.
		/// </summary>
		Vector3 _doorOpenerButtonInitialPosition;
		Vector3 _doorOpenerButtonUsedInitialPosition;
		Vector3 _doorOpenerButton2InitialPosition;
		Vector3 _doorOpenerButton2UsedInitialPosition;

		// Use this for initialization 
		void Awake() {
			// Both buttons register this instance here, before any trigger can fire, so
			// DoorOpenerScript's OnTriggerEnter2D always has a door system to call.
			_doorOpenerScript = DoorOpenerButton.GetComponent<DoorOpenerScript>();

			if(DoorOpenerButton2 != null) {
				_doorOpener2Script = DoorOpenerButton2.GetComponent<DoorOpenerScript>();
					_doorOpener2Script.RegisterScript(this);
			}
			
			_doorOpenerScript.RegisterScript(this);
			_doorRigidBody = Door.GetComponent<Rigidbody2D>();
			// At start only the unpressed button is shown.
			DoorOpenerButtonUsed.SetActive(false);

			if(DoorOpenerButton2Used != null) {
				DoorOpenerButton2Used.SetActive(false);
			}

			// Example: a door at local (5, 2) with UP and LengthOfSlide 4 gets an end of (5, 6);
			// with DOWN it would be (5, -2). z is always set to 0.
			if(SlideDirection == Direction.UP) {
					_endPosition = new Vector3(Door.transform.localPosition.x, Door.transform.localPosition.y + LengthOfSlide, 0);
				}

			if(SlideDirection == Direction.DOWN) {
					_endPosition = new Vector3(Door.transform.localPosition.x, Door.transform.localPosition.y - LengthOfSlide, 0);
				}

			if(SlideDirection == Direction.RIGHT) {
					_endPosition = new Vector3(Door.transform.localPosition.x + LengthOfSlide, Door.transform.localPosition.y, 0);
				}

			if(SlideDirection == Direction.LEFT) {
					_endPosition = new Vector3(Door.transform.localPosition.x - LengthOfSlide, Door.transform.localPosition.y, 0);
				}

			// Init position
			_doorInitialPosition = Door.transform.localPosition;
			_doorOpenerButtonInitialPosition = DoorOpenerButton.transform.localPosition;
			_doorOpenerButtonUsedInitialPosition = DoorOpenerButtonUsed.transform.localPosition;
			
			if(DoorOpenerButton2 != null) {
				_doorOpenerButton2InitialPosition = DoorOpenerButton2.transform.localPosition;
				_doorOpenerButton2UsedInitialPosition = DoorOpenerButton2Used.transform.localPosition;
			}
		}

		// Update is called once per frame
		void Update() {
			// While either flag is set, the door moves at SlideSpeed until its position passes the
			// end, and then its velocity is zeroed. The check runs once per frame, so the door
			// stops at the end or just past it. With UP, a 4-unit slide at speed 3 takes about 1.3
			// seconds.
			if(SlideDirection == Direction.UP) {
					if(_buttonPushed || _button2Pushed) {
							if(Door.transform.localPosition.y < _endPosition.y) {
									_doorRigidBody.velocity = new Vector2(0, SlideSpeed);
								}
							else {
									_doorRigidBody.velocity = Vector2.zero;
								}
						}
					else {
							// We need to be able to stop the door again
							_doorRigidBody.velocity = Vector2.zero;
						}
				}

			// Same scheme as UP with the sign flipped: the door moves while it is still above the
			// end.
			if(SlideDirection == Direction.DOWN) {
					if(_buttonPushed || _button2Pushed) {
							if(Door.transform.localPosition.y > _endPosition.y) {
									_doorRigidBody.velocity = new Vector2(0, -SlideSpeed);
								}
							else {
									_doorRigidBody.velocity = Vector2.zero;
								}
						}
					else {
							// We need to be able to stop the door again
							_doorRigidBody.velocity = Vector2.zero;
						}

				}

			// RIGHT and LEFT follow the same scheme but compare x instead of y.
			if(SlideDirection == Direction.RIGHT) {
					if(_buttonPushed || _button2Pushed) {
							if(Door.transform.localPosition.x < _endPosition.x) {
									_doorRigidBody.velocity = new Vector2(SlideSpeed, 0);
								}
							else {
									_doorRigidBody.velocity = Vector2.zero;
								}
						}
					else {
							// We need to be able to stop the door again
							_doorRigidBody.velocity = Vector2.zero;
						}

				}

			if(SlideDirection == Direction.LEFT) {
					if(_buttonPushed || _button2Pushed) {
							if(Door.transform.localPosition.x > _endPosition.x) {
									_doorRigidBody.velocity = new Vector2(-SlideSpeed, 0);
								}
							else {
									_doorRigidBody.velocity = Vector2.zero;
								}
						}
					else {
							// We need to be able to stop the door again
							_doorRigidBody.velocity = Vector2.zero;
						}

				}
		}

		/// <summary>
		/// Button numbers other than 1 or 2 change nothing. A flag stays set until OnEnable clears
		/// it, so the door keeps opening after the button is left.
		/// </summary>
		public void ButtonPushed(int buttonNo = 1) {
			if(buttonNo == 1) {
				_buttonPushed = true;
				DoorOpenerButton.SetActive(false);
				DoorOpenerButtonUsed.SetActive(true);
			}
			else if(buttonNo == 2) {
				_button2Pushed = true;
				DoorOpenerButton2.SetActive(false);
				DoorOpenerButton2Used.SetActive(true);
			}
		}

		/// <summary>
		/// Unity runs this after Awake on first enable and again on every re-enable. It relies on
		/// _doorRigidBody and the saved positions from Awake.
		/// </summary>
		void OnEnable() {
			_buttonPushed = false;
			_button2Pushed = false;
			_doorRigidBody.velocity = Vector2.zero;
			Door.transform.localPosition = _doorInitialPosition;
			DoorOpenerButton.transform.localPosition = _doorOpenerButtonInitialPosition;
			DoorOpenerButtonUsed.transform.localPosition = _doorOpenerButtonUsedInitialPosition;
			DoorOpenerButton.SetActive(true);
			DoorOpenerButtonUsed.SetActive(false);
			
			if(DoorOpenerButton2 != null) {
				DoorOpenerButton2.transform.localPosition = _doorOpenerButton2InitialPosition;
				DoorOpenerButton2Used.transform.localPosition = _doorOpenerButton2UsedInitialPosition;
				DoorOpenerButton2.SetActive(true);
				DoorOpenerButton2Used.SetActive(false);
			}			

			Door.SetActive(true);

			// The end is recomputed from the just-restored position, so it matches what Awake
			// computed.
			if(SlideDirection == Direction.UP) {
					_endPosition = new Vector3(Door.transform.localPosition.x, Door.transform.localPosition.y + LengthOfSlide, 0);
				}

			if(SlideDirection == Direction.DOWN) {
					_endPosition = new Vector3(Door.transform.localPosition.x, Door.transform.localPosition.y - LengthOfSlide, 0);
				}

			if(SlideDirection == Direction.RIGHT) {
					_endPosition = new Vector3(Door.transform.localPosition.x + LengthOfSlide, Door.transform.localPosition.y, 0);
				}

			if(SlideDirection == Direction.LEFT) {
					_endPosition = new Vector3(Door.transform.localPosition.x - LengthOfSlide, Door.transform.localPosition.y, 0);
				}
		}

		/// <summary>
		/// Required by IStoppableEnvironment. It leaves the door's motion as it is.
		/// </summary>
		public void Stop() {
			// Door does not need to be stopped
		}

		/// <summary>
		/// The end point is measured again from the door's closed position, as in Awake.
		/// </summary>
		public void StartAgain() {

			// Only the target changes here. The pushed flags and the door's current position are
			// left untouched.
			if(SlideDirection == Direction.UP) {
					_endPosition = new Vector3(_doorInitialPosition.x, _doorInitialPosition.y + LengthOfSlide, 0);
				}

			if(SlideDirection == Direction.DOWN) {
					_endPosition = new Vector3(_doorInitialPosition.x, _doorInitialPosition.y - LengthOfSlide, 0);
				}

			if(SlideDirection == Direction.RIGHT) {
					_endPosition = new Vector3(_doorInitialPosition.x + LengthOfSlide, _doorInitialPosition.y, 0);
				}

			if(SlideDirection == Direction.LEFT) {
					_endPosition = new Vector3(_doorInitialPosition.x - LengthOfSlide, _doorInitialPosition.y, 0);
				}
		}
	}
}
