/*
 * Disables any object that enters its trigger unless the object carries one of the excluded tags.
 */
using UnityEngine;

public class BlackHoleScript : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Collectable")
        {
            return;
        }

        if (other.tag != "Player" && other.tag != "Untagged" && other.tag != "Cleaner"
            && other.tag != "Stoppable Environment" && other.tag != "GroundEnv")
        {
            // Objects are deactivated, not destroyed.
            other.gameObject.SetActive(false);
        }
    }
}
