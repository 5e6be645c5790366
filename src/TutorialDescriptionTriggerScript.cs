/*
 * A one-shot tutorial checkpoint. The first time the player enters the trigger, it stops the
 * player and shows a dialog with this object's title, description and icon. An ending dialog
 * offers only ending the game. Otherwise the player can continue, which calls AfterStop, or
 * confirm quitting, which loads scene index 1.
 */
using UnityEngine;
using Assets.Scripts.GlobalScripts;
using UnityEngine.Events;
using Assets.Scripts.Enums;

public class TutorialDescriptionTriggerScript : MonoBehaviour {

	public string Title;
	
    public string Description;

	public Sprite Icon;

    public bool EndingDialog;

	/// <summary>
	/// Makes the trigger fire once; it is set before the dialog opens, so later contacts do
	/// nothing.
	/// </summary>
	private bool _hasBeenActivated;

	void Start ()
	{
	}

	void OnTriggerEnter2D(Collider2D other)
    {
		if (other.tag == "Player" && !_hasBeenActivated) {
			_hasBeenActivated = true;
			GameManager.Instance.Player.Stop ();
			if (this.EndingDialog) {
				ModalManager.Instance.ShowDialog (Title, Description, "Okay Lets Stop!", () => GameManager.Instance.EndGame(), null, null, null, null, Icon, -1, -1);
			} else {
				ModalManager.Instance.ShowDialog (Title, Description, "Quit Tutorial", delegate {
					// Answering No here also resumes the player, the same as choosing Understood.
					ModalManager.Instance.ShowDialog("Quit?", "Are you sure you want to quit the tutorial?", "Yes", () => SceneLoaderManager.Instance.ShowLoadingScene(1), "No", StartPlayerAgain, null, null, null, 2, 1);
				}, "Understood", StartPlayerAgain, null, null, Icon, 2, 1);
			}
			_hasBeenActivated = true;
		}
	}

    void StartPlayerAgain()
    {
        GameManager.Instance.Player.AfterStop();
    }
}
