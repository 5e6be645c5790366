/*
 * Drags this object to the pointer's world position during touch movement or mouse press.
 */
using UnityEngine;

namespace Assets.Scripts.GlobalScripts
{
    public class RibbonScript : MonoBehaviour 
    {
        // Update is called once per frame
        private void Update () 
        {
            // && binds before ||, so either condition alone triggers the move.
            if (Input.touchCount != 0 && Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetMouseButton(0))
            {
                Vector3 v = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                transform.position = new Vector3(v.x, v.y, 0);
            }
        }
    }
}
