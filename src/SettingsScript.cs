/*
 * Binds three settings toggles to PlayerPrefs, where a stored 1 means on. Start loads each stored
 * flag into its toggle, then registers listeners that write 1 or 0 back and, for sound and music,
 * mute or unmute through AudioManager. Exit hands scene index 1 to SceneLoaderManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.GlobalScripts;

public class SettingsScript : MonoBehaviour {

	public Toggle SoundToggle;

    public Toggle MusicToggle;

    public Toggle TutorialToggle;
	// Use this for initialization
	void Start () {
		// With no stored value yet, sound, music and the tutorial default to on.
		this.SoundToggle.isOn = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
		
		this.TutorialToggle.isOn = PlayerPrefs.GetInt("TutorialEnabled", 1) == 1;
		
		this.MusicToggle.isOn = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
		
		// Listeners are added only after the initial isOn values are set, so loading the stored
		// state neither rewrites PlayerPrefs nor calls AudioManager.
		this.SoundToggle.onValueChanged.AddListener(delegate(bool value)
		{
			if(value)
			{
				PlayerPrefs.SetInt("SoundEnabled", 1);
				AudioManager.Instance.UnmuteSoundEffects();
			}
			else
			{
				PlayerPrefs.SetInt("SoundEnabled", 0);
				AudioManager.Instance.MuteSoundEffects();
			}
		});
		
		this.MusicToggle.onValueChanged.AddListener(delegate(bool value)
		{
			if(value)
			{
				PlayerPrefs.SetInt("MusicEnabled", 1);
				AudioManager.Instance.UnmuteBackgroundMusic();
			}
			else
			{
				PlayerPrefs.SetInt("MusicEnabled", 0);
				AudioManager.Instance.MuteBackgroundMusic();
			}
		});
		
		// The tutorial flag is only stored; unlike sound and music, changing it has no immediate
		// side effect.
		this.TutorialToggle.onValueChanged.AddListener(delegate(bool value)
		{
			if(value)
			{
				PlayerPrefs.SetInt("TutorialEnabled", 1);
			}
			else
			{
				PlayerPrefs.SetInt("TutorialEnabled", 0);
			}
		});
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Exit()
	{
		SceneLoaderManager.Instance.ShowLoadingScene(1);
	}
}
