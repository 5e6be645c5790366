/*
 * At Start, shows Door when Random.Range(0, 100), which gives 0 to 99, is below Chance, and hides
 * it otherwise.
 */
using UnityEngine;

public class DoorSpawner : MonoBehaviour {
	public GameObject Door;
	public int Chance = 10;

	// Use this for initialization
	void Start() {
		if(Door != null) {
				if(Random.Range(0, 100) < Chance) {
						Door.SetActive(true);
					}
				else {
						Door.SetActive(false);
					}
			}
	}
}
