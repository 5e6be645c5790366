/*
 * Receives 2D collision callbacks and takes no action on them.
 */
using UnityEngine;

public class TopButtomWormColliderScript : MonoBehaviour {

	void OnCollisionEnter2D(Collision2D collision)
	{
	}
}
