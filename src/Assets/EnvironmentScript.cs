using UnityEngine;

namespace Assets
{
    /// <summary>
    /// Sits on each level section. Tilted is set while the section is turned and waits for the
    /// world tilt; cleaners leave such a section alone.
    /// </summary>
    public class EnvironmentScript : MonoBehaviour
    {
        public bool Tilted;
    }
}
