using UnityEngine;

/// <summary>
/// Holds the acid rain object. Update is empty, so this script does nothing each frame.
/// </summary>
public class SpecialAbilityFireScript : MonoBehaviour {

	public GameObject AcidRain;

	// Update is called once per frame
	void Update () 
	{
	
	}
}
