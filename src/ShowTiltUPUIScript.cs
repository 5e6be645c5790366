/*
 * Makes a sprite pulse while the upward tilt is available, driven by Broadcaster's tilt-up ready
 * and tilt-up unavailable events. Awake starts it transparent and subscribes. The ready handler
 * makes it opaque and starts the pulse; the other handler hides it and stops the pulse. Update
 * steps alpha by 0.05 per frame between about 0.2 and just above 1, and OnDestroy detaches both
 * handlers.
 */
using UnityEngine;
using Assets.Scripts.GlobalScripts.Broadcasting;

public class ShowTiltUPUIScript : MonoBehaviour {

	private SpriteRenderer _renderer;
	/// <summary>
	/// Set only by the two event handlers; while it is false, Update returns at once and the sprite
	/// stays transparent.
	/// </summary>
	private bool _animationGo;
	/// <summary>
	/// True while alpha is rising and false while it fades; it is flipped by the checks at the end
	/// of Update.
	/// </summary>
	private bool _alphaGoingUp;
	
	// Use this for initialization
	void Awake () 
	{
		this._animationGo = false;
		this._renderer = this.GetComponent<SpriteRenderer>();
		Broadcaster.Instance.TiltUpNotAvailableAnymoreEventHandler += this.TiltNotReady;
		Broadcaster.Instance.TiltUpReadyEventHandler += this.TiltReady;
		this._renderer.color = new Color(1f, 1f, 1f, 0f);
	}
	
	void TiltReady(object sender, System.EventArgs e)
	{
		if(this._renderer == null)
		{
			this._renderer = this.GetComponent<SpriteRenderer>();
		}
		this._renderer.color = new Color(1f, 1f, 1f, 1f);
		this._animationGo = true;
		
	}
	void TiltNotReady(object sender, System.EventArgs e)
	{
		if(this._renderer == null)
		{
			this._renderer = this.GetComponent<SpriteRenderer>();
		}
		this._renderer.color = new Color(1f, 1f, 1f, 0f);
		this._animationGo = false;
	}
	
	
	void OnDestroy()
	{
		// Detaching both handlers keeps Broadcaster from calling methods on this destroyed
		// component.
		Broadcaster.Instance.TiltUpNotAvailableAnymoreEventHandler -= this.TiltNotReady;
		Broadcaster.Instance.TiltUpReadyEventHandler -= this.TiltReady;
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if(!this._animationGo)
		{
			return;
		}
		if(this._renderer == null)
		{
			this._renderer = this.GetComponent<SpriteRenderer>();
		}
		float alpha = this._renderer.color.a;
		
		// Fading continues while alpha is above 0.2, for example 1.0, then 0.95, then 0.90, one
		// step per frame.
		if(alpha > 0.2 && !this._alphaGoingUp)
		{
			this._renderer.color = new Color(1f, 1f, 1f, alpha - 0.05f);
		}
		else
		{
			// Reached while rising, or once a falling alpha is at or below 0.2.
			this._renderer.color = new Color(1f, 1f, 1f, alpha + 0.05f);
		}
		
		// Both flips test the alpha from before this frame's step, so alpha overshoots slightly:
		// it reaches just under 0.2 at the bottom and about 1.1 at the top.
		if(alpha < 0.2 && !this._alphaGoingUp)
		{
			this._alphaGoingUp = true;
		}
		if(alpha > 1f && this._alphaGoingUp)
		{
			this._alphaGoingUp = false;
		}
	}
}
