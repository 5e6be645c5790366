/*
 * Scrolls a renderer's texture horizontally in proportion to the camera's movement on x, giving a
 * background that can be paused with Stop and resumed with StartAgain.
 */
using UnityEngine;

namespace Assets.Scripts.LevelScripts
{
    public class ScrollScript : MonoBehaviour
    {
        public float Speed;
        private Renderer _renderer;

        private bool _stopped;
        private float time;
        private float currentOffset;
        public GameObject Camera;

        /// <summary>
        /// Camera x from the previous frame; the first frame measures from whatever value this
        /// field holds.
        /// </summary>
        public float _lastCamPosX;

        // Use this for initialization
        private void Start()
        {
            _renderer = GetComponent<Renderer>();
        }

        // Update is called once per frame
        private void LateUpdate()
        {
            // LateUpdate runs after the camera has moved this frame.
            if (!_stopped)
            {
                if(Camera == null)
                {
                    Camera = FindObjectOfType<Camera>().gameObject;
                }
                // Each unit of camera movement shifts the texture by 0.009. While stopped, the
                // last position is not updated, so movement during the pause is applied in one
                // step on resume.
                currentOffset += (Camera.transform.position.x - _lastCamPosX) * 0.009f;
                _lastCamPosX = Camera.transform.position.x;
                _renderer.material.mainTextureOffset = new Vector2(currentOffset, 0);        
            }
        }

        public void Stop()
        {
            _stopped = true;
        }

        public void StartAgain()
        {
            _stopped = false;
        }

    }
}
