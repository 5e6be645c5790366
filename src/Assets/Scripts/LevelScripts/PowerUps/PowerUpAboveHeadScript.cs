/*
 * Makes the attached UI Image pulse: each step moves alpha 0.05 toward MaximumOpacity or back down
 * past MinimumOpacity, turning at each bound. RGB is reset to white every step, so only alpha
 * carries over.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LevelScripts.PowerUps {
    public class PowerUpAboveHeadScript : MonoBehaviour {
        /// <summary>
        /// Starts false, so the image first fades down from its initial alpha.
        /// </summary>
        private bool _goingUp;
        private Image _image;
        private float _lastTime;
        private float _currentTime;
        public float MaximumOpacity = 1f;
        public float MinimumOpacity = 0.3f;
        private float _timebetween = 0.4f;

        private void Start() {
            _image = GetComponent<Image>();
        }

        private void Update() {
            _currentTime += Time.deltaTime;

            // The alpha moves by 0.05 every 0.4s.
            if (_currentTime - _lastTime < _timebetween) {
                return;
            }
            // Time left over beyond the interval is dropped, not carried into the next step.
            _lastTime = _currentTime;

            if (_goingUp) {
                _image.color = new Color(1f, 1f, 1f, _image.color.a + 0.05f);

                if (_image.color.a >= MaximumOpacity) {
                    _goingUp = false;
                }
            }
            else {
                _image.color = new Color(1f, 1f, 1f, _image.color.a - 0.05f);

                // Strict comparison, so alpha ends one step below MinimumOpacity before rising.
                if (_image.color.a < MinimumOpacity) {
                    _goingUp = true;
                }
            }
        }
    }
}
