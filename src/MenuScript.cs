/*
 * Wires the main menu buttons to scene loads, dialogs and the login call. It also keeps the
 * character portrait in step with the character GameManager currently holds, polling it each frame
 * so that a pick made elsewhere shows at once.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour
{
    public Button PlayButton;
    public Button FacebookButton;
    public Button SettingsButton;
    public Button TalentsButton;
    public Button MarketButton;
    public Button QuestButton;
    public Button ExitButton;

    public Image Character;
    public Sprite JackSoldarix;
    public Sprite AliciaSoldarix;
    public Sprite SigmundVonCynelin;
    private Characters _currentCharacter;

    void Start()
    {
        _currentCharacter = GameManager.Instance.CurrentCharacter;
        UpdateCharacter();
        // Each button has its listeners cleared before the new one is added, so a handler set in
        // the editor or by an earlier Start does not fire twice.
        PlayButton.onClick.RemoveAllListeners();
        PlayButton.onClick.AddListener(() =>
        {
            // The tutorial-or-normal prompt appears while TutorialEnabled is 1, which is the
            // default. Picking Normal sets it to 0, so later presses start a normal game at once.
            // Picking Tutorial keeps the prompt.
            if (PlayerPrefs.GetInt("TutorialEnabled", 1) == 1)
            {
                ModalManager.Instance.ShowDialog("Play", "Do you want to play the tutorial or normal game?", "Tutorial", () =>
                {
                    // The leaderboard is hidden before each scene change away from the menu.
                    UILeaderboardManager.Instance.HideLeaderboard();
                    GameManager.Instance.GameState = GameStates.InTutorial;
                    SceneLoaderManager.Instance.ShowLoadingScene(8);
                    GameManager.Instance.SetupNewGame(true);
                }, "Normal", () =>
                {
                    PlayerPrefs.SetInt("TutorialEnabled", 0);
                    GameManager.Instance.GameState = GameStates.InGame;
                    UILeaderboardManager.Instance.HideLeaderboard();
                    SceneLoaderManager.Instance.ShowLoadingScene(2);
                    GameManager.Instance.SetupNewGame(false);
                });
            }
            else
            {
                GameManager.Instance.GameState = GameStates.InGame;
                UILeaderboardManager.Instance.HideLeaderboard();
                SceneLoaderManager.Instance.ShowLoadingScene(2);
                GameManager.Instance.SetupNewGame(false);
            }
        }
            );
        TalentsButton.onClick.RemoveAllListeners();
        TalentsButton.onClick.AddListener(() =>
        {
            UILeaderboardManager.Instance.HideLeaderboard();
            SceneLoaderManager.Instance.ShowLoadingScene(6);
        });

        MarketButton.onClick.RemoveAllListeners();
        MarketButton.onClick.AddListener(() =>
        {
            UILeaderboardManager.Instance.HideLeaderboard();
            SceneLoaderManager.Instance.ShowLoadingScene(5);
        });
              
        SettingsButton.onClick.RemoveAllListeners();
        SettingsButton.onClick.AddListener(() =>
        {
            UILeaderboardManager.Instance.HideLeaderboard();
            SceneLoaderManager.Instance.ShowLoadingScene(9);
        }); 

        FacebookButton.onClick.RemoveAllListeners();
        FacebookButton.onClick.AddListener(() =>
                                           {
                                               FacebookComm.Instance.FacebookLogin();
                                           });

        QuestButton.onClick.RemoveAllListeners();
        QuestButton.onClick.AddListener(() =>
        {
            UILeaderboardManager.Instance.HideLeaderboard();
            SceneLoaderManager.Instance.ShowLoadingScene(7);
        });

        ExitButton.onClick.RemoveAllListeners();
        ExitButton.onClick.AddListener(() =>
        {
            // In build scene 1, Exit asks before quitting. In any other scene it loads scene 1
            // instead.
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                ModalManager.Instance.ShowDialog("Quitting!", "Are you sure you want to quit Hopstars?", "Yes", () =>
                {
                    Application.Quit();
                }, "No", () => { });
            }
            else
            {
                SceneManager.LoadScene(1);
            }
        });

        
    }

    public void ShowCharacterChoosingDialog()
    {
        CharacterSelectionModalScript.Instance.ShowDialog();
    }

    void Update()
    {
        // Redraws the sprite only when the character changes.
        if (_currentCharacter != GameManager.Instance.CurrentCharacter)
        {
            _currentCharacter = GameManager.Instance.CurrentCharacter;
            UpdateCharacter();
        }
    }

    private void UpdateCharacter()
    {
        switch (_currentCharacter)
        {
            case Characters.JACK_LEBECK:
                Character.sprite = JackSoldarix;
                break;
            case Characters.ALICIA_LEBECK:
                Character.sprite = AliciaSoldarix;
                break;
            case Characters.SIGMUND_VON_LAUNBJERG:
                Character.sprite = SigmundVonCynelin;
                break;
            // An unknown character falls back to the first portrait.
            default:
                Character.sprite = JackSoldarix;
                break;

        }
    }

    private void ShowNotImplementedModal()
    {
        ModalManager.Instance.ShowDialog("Not Implemented", "This section still hasn't been implemented", "Okay!", () => { });
    }
}
