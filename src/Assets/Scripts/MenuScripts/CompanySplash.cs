/*
 * Exposes a static Ready call that asks the scene loader to show the loading scene for index 1
 * with an empty completion callback; Start is empty.
 */
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.MenuScripts
{
    public class CompanySplash : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
        }

        private static UnityAction hf = null;

        private static void ShowLoadingScene()
        {
            SceneLoaderManager.Instance.ShowLoadingScene(1, () => { });
        }

        public static void Ready()
        {
            ShowLoadingScene();
        }
    }
}
