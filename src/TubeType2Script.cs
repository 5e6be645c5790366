/*
 * Reorders two sprites while the player is inside this trigger. On entry the inside and chest
 * sprites get sorting orders 0 and 1; on exit they go back to -5 and -4. Either way the chest
 * draws one layer above the inside.
 */
using UnityEngine;

public class TubeType2Script : MonoBehaviour {

	public GameObject Chest;
	public GameObject InsideTube;

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Player")
		{
			SpriteRenderer insideTubeRenderer = this.InsideTube.GetComponent<SpriteRenderer>();
			// GetComponent returns null when no SpriteRenderer is attached, and that object is
			// then left unchanged.
			if(insideTubeRenderer != null)
			{
				insideTubeRenderer.sortingOrder = 0;
			}
			SpriteRenderer chestRenderer = this.Chest.GetComponent<SpriteRenderer>();
			if(chestRenderer != null)
			{
				chestRenderer.sortingOrder = 1;
			}
		}
	}
	/// <summary>
	/// The exit order values mirror the entry values, keeping the same one-step gap between the two
	/// sprites.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
	{
		if(other.tag == "Player")
		{
			SpriteRenderer insideTubeRenderer = this.InsideTube.GetComponent<SpriteRenderer>();
			if(insideTubeRenderer != null)
			{
				insideTubeRenderer.sortingOrder = -5;
			}
			SpriteRenderer chestRenderer = this.Chest.GetComponent<SpriteRenderer>();
			if(chestRenderer != null)
			{
				chestRenderer.sortingOrder = -4;
			}
		}
	}
}
