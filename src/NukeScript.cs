/*
 * Shows an effect object for 0.2 seconds. Awake records its parent and local position; StartNuke
 * restores that position, detaches the object and schedules StopNuke, which reattaches and hides
 * it.
 */
using UnityEngine;

public class NukeScript : MonoBehaviour {

	private Animator _anim;
	private Transform _parentTransform;
	private Vector2 _initialPosition;
	// Use this for initialization
	void Awake () {
		this._anim = this.GetComponent<Animator>();
		this._parentTransform = this.gameObject.transform.parent;
		this._initialPosition = this.gameObject.transform.localPosition;
	}

	public void StartNuke()
	{
		this.gameObject.SetActive(true);
	
		this.gameObject.transform.localPosition = this._initialPosition;
		// Detaching keeps the world position that was just set, so the effect stays in place even
		// if the parent moves.
		this.gameObject.transform.parent = null;
		this.Invoke("StopNuke", 0.2f);
	}

	void StopNuke()
	{
		this.gameObject.transform.parent = this._parentTransform;
		this.gameObject.SetActive(false);
	}
}
