/*
 * Shows one ModalManager dialog whose three buttons each pick a hero. The choice is stored for
 * later sessions and also set on the running GameManager.
 */
using Assets.Scripts.GlobalScripts;
using UnityEngine;

/// <summary>
/// Lets the player pick a hero. The choice is stored under "CurrentCharacter" and set on
/// GameManager at once.
/// </summary>
public class CharacterSelectionModalScript : MonoBehaviour
{
    private static CharacterSelectionModalScript _instance;

    public static CharacterSelectionModalScript Instance
    {
        get
        {
            // The instance is found by a scene search on first use and cached. If none is active,
            // this logs an error and gives null.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(CharacterSelectionModalScript)) as CharacterSelectionModalScript;
                if (!_instance)
                {
                    Debug.LogError("There needs to be one active CharacterSelectionModalScript script on a GameObject in your scene.");
                }
            }
            return _instance;
        }
    }

    public void ShowDialog()
    {
        ModalManager.Instance.ShowDialog("Characters", "Who do you want to play as?",
            "Jack", () => ChooseCharacter(Characters.JACK_LEBECK),
            "Alicia", () => ChooseCharacter(Characters.ALICIA_LEBECK),
            "Sigmund", () => ChooseCharacter(Characters.SIGMUND_VON_LAUNBJERG));
    }

    private void ChooseCharacter(Characters character)
    {
        // The enum's number is what gets stored, so reordering Characters changes which hero a
        // stored value stands for.
        PlayerPrefs.SetInt("CurrentCharacter", (int)character);
        GameManager.Instance.CurrentCharacter = character;
    }
}
