/*
 * On each enable, moves this object last among its siblings so it renders on top.
 */
using UnityEngine;

public class BringModalToFrontScript : MonoBehaviour
{
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}
