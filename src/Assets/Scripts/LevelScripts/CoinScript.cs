/*
 * A coin that pays out on player contact and can be pulled toward the player. PlayerTaken adds
 * score and coin count through GameManager, tosses the coin upward and broadcasts one pickup.
 * _alreadyTriggered stops a coin from paying twice. OnEnable resets that flag together with the
 * coin's position, so a deactivated coin can be shown again.
 */
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.GlobalScripts.Broadcasting.Events;
using Assets.Scripts.Enums;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.LevelScripts {
	public class CoinScript : MonoBehaviour {

		public int PointsPrCoins = 10;
		Rigidbody2D _rigidbody;
		bool _alreadyTriggered;
		Vector3 _initialPosition;

		void OnEnable() {
			transform.localPosition = _initialPosition;
			_alreadyTriggered = false;
		}

		/// <summary>
		/// The base payment is PointsPrCoins. DoubleCoins pays once more, and TRIPLE_COINS pays a
		/// third time only when DoubleCoins is also active. Example: with both, one coin gives 3
		/// points and 3 coin counts, but the broadcast still reports 1.
		/// </summary>
		internal void PlayerTaken() {
			_alreadyTriggered = true;
			GlobalScripts.GameManager.Instance.IncreasePlayerScore(PointsPrCoins);
			GlobalScripts.GameManager.Instance.CoinCollected();
			_rigidbody.velocity = Vector2.up * 10;
			Broadcaster.Instance.PickupHappened(new InteractionEvent(InteractionType.COINS, 1));

			if(GlobalScripts.GameManager.Instance.GetActivePowerUps().Contains(PowerUp.DoubleCoins)) {
					GlobalScripts.GameManager.Instance.IncreasePlayerScore(PointsPrCoins);
					GlobalScripts.GameManager.Instance.CoinCollected();

					if(GlobalScripts.GameManager.Instance.GetActiveDoubleCoinTalents().Contains(DoubleCoinsTalent.TRIPLE_COINS)) {
							GlobalScripts.GameManager.Instance.IncreasePlayerScore(PointsPrCoins);
							GlobalScripts.GameManager.Instance.CoinCollected();
						}
				}
		}

		// Use this for initialization
		void Awake() {
			_rigidbody = GetComponent<Rigidbody2D>();
			_initialPosition = transform.localPosition;
			// This overrides any inspector value, so each payment is 1 point.
			PointsPrCoins = 1;
		}

		// Update is called once per frame
		void Update() {

			// The magnet pulls the coin only while it is within 6 units of the player.
			if(GlobalScripts.GameManager.Instance.GetActivePowerUps().Contains(PowerUp.Magnet) && !_alreadyTriggered) {
					Vector3 playerPosition = GlobalScripts.GameManager.Instance.Player.transform.position;
					Vector3 delta = playerPosition - gameObject.transform.position;

					if(delta.magnitude > 6) {
							return;
						}

					_rigidbody.velocity = delta;
					// The pull is 3, or 15 when the player is to the right.
					_rigidbody.velocity = _rigidbody.velocity.normalized;
					_rigidbody.velocity *= 3;

					if(playerPosition.x > gameObject.transform.position.x) {
							_rigidbody.velocity *= 5;
						}
				}
		}

		private void OnTriggerEnter2D(Collider2D other) {

			if(other.tag == "Player" && !_alreadyTriggered) {
					PlayerTaken();
				}
		}
	}
}
