/*
 * Fades the NormalView sprite to 30 percent opacity while an object tagged Player is inside this
 * trigger, and restores full opacity when it leaves.
 */
using UnityEngine;

public class TubeScript : MonoBehaviour
{
    public GameObject NormalView; //The good backdrop

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            NormalView.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.3f);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            NormalView.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        }
    }
}
