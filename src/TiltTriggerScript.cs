using UnityEngine;
using Assets;
using Assets.Scripts.GlobalScripts;

public class TiltTriggerScript : MonoBehaviour {

	public GameObject Environment;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Player")
		{
			// When the player enters, the environment is marked tilted and registered with the
			// game manager, and accelerating down is allowed.
			this.Environment.GetComponent<EnvironmentScript>().Tilted = true;
			GameManager.Instance.RegisterObject(this.Environment);
			GameManager.Instance.SetAccelerationDownPossible(true);
		}
	}
}
