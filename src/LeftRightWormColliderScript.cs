/*
 * Receives 2D collision-enter callbacks and takes no action on them.
 */
using Assets.Scripts;
using UnityEngine;
using Assets.Scripts.GlobalScripts.Broadcasting.Events;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.GlobalScripts;

public class LeftRightWormColliderScript : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D collision) {

	}
}
