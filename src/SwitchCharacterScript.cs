using UnityEngine;
using Assets.Scripts.GlobalScripts;

/// <summary>
/// Update is empty, so this component has no per-frame effect.
/// </summary>
public class SwitchCharacterScript : MonoBehaviour {

	// Update is called once per frame
	void Update () 
	{
	
	}
}
