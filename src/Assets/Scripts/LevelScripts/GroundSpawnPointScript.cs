using UnityEngine;

namespace Assets.Scripts.LevelScripts
{
    /// <summary>
    /// Marks the end of a level section, where the next one is spawned. Each point spawns once
    /// per use of its section; enabling the pooled section again clears the flag.
    /// </summary>
    public class GroundSpawnPointScript : MonoBehaviour
    {
        public bool HasBeenUsedThisTime;

        private void OnEnable()
        {
            HasBeenUsedThisTime = false;
        }
    }
}
