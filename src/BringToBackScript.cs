using UnityEngine;

public class BringToBackScript : MonoBehaviour
{

    /// <summary>
    /// bring to back in Game is used to move backgrounds into the background
    /// </summary>
    void Awake()
    {
        // Needs a Canvas on this object. Sorting layer is set in Awake, before any Start runs.
        GetComponent<Canvas>().sortingLayerName = "Foreground";
    }

    void Start()
    {
        // As first sibling, it is drawn behind the other children of the same parent.
        transform.SetAsFirstSibling();
    }
}
