/*
 * Shows a loading overlay while a scene loads asynchronously. ShowLoadingScene records the target
 * index, starts the LoadNewScene coroutine and shows the canvas. Update pulses the text alpha
 * while the loading flag is set. The coroutine clears the flag and hides the canvas once loading
 * finishes.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SceneLoaderManager : MonoBehaviour
{
    private int _scene;
    [SerializeField] private Text _loadingText;
    [SerializeField] private GameObject _canvas;
    private bool _loadingScene = false;
    private static SceneLoaderManager _instance;

    /// <summary>
    /// Lazily finds an active instance in the scene and caches it; if none exists it logs an error
    /// and returns null.
    /// </summary>
    public static SceneLoaderManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(SceneLoaderManager)) as SceneLoaderManager;
                //Check If Instance Is Null
                if (!_instance)
                {
                    Debug.LogError("There needs to be one active SceneLoaderManager script on a GameObject in your scene.");
                }
            }
            return _instance;
        }
    }

    public void ShowLoadingScene(int scene)
    {
        _scene = scene;
        _loadingScene = true;
        _loadingText.text = "Loading...";
        StartCoroutine(LoadNewScene());
        _canvas.SetActive(true);
    }
    public void ShowLoadingScene(int scene, UnityAction whileLoadingWork)
    {
        ShowLoadingScene(scene);
    }


    private void Update()
    {
        if (_loadingScene)
        {
            // PingPong ramps the alpha from 0 to 1 and back over each two seconds of game time.
            _loadingText.color = new Color(_loadingText.color.r, _loadingText.color.g, _loadingText.color.b, Mathf.PingPong(Time.time, 1));
        }
    }
    IEnumerator LoadNewScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(_scene);
        while (!async.isDone)
        {
            yield return null;
        }
        _loadingScene = false;
        _canvas.SetActive(false);
    }
}
