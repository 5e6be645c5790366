/*
 * Drives a two-column menu of up to five buttons per side, reached through a lazily found scene
 * instance. ShowMenu shows or hides each column's root panel, then passes every button slot to
 * CreateButton, which shows and wires a slot only when it has both a label and an action. Each
 * call resets all ten slots, so a new menu fully replaces the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuCanvasManager : MonoBehaviour
{
    /// <summary>
    /// Scene references set in the Inspector; each Text is the label drawn on the Button that
    /// follows it.
    /// </summary>
    public GameObject LeftRootPanel;
    public Text LeftButton1Text;
    public Button LeftButton1;
    public Text LeftButton2Text;
    public Button LeftButton2;
    public Text LeftButton3Text;
    public Button LeftButton3;
    public Text LeftButton4Text;
    public Button LeftButton4;
    public Text LeftButton5Text;
    public Button LeftButton5;
    public GameObject RightRootPanel;
    public Text RightButton1Text;
    public Button RightButton1;
    public Text RightButton2Text;
    public Button RightButton2;
    public Text RightButton3Text;
    public Button RightButton3;
    public Text RightButton4Text;
    public Button RightButton4;
    public Text RightButton5Text;
    public Button RightButton5;

    #region Singleton
    private static MenuCanvasManager _instance;
    public static MenuCanvasManager Instance
    {
        get
        {
            // Unity's overloaded bool test also treats a destroyed instance as missing, so a
            // reloaded scene finds the new manager. If none exists, the search and the error
            // repeat on every access.
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(MenuCanvasManager)) as MenuCanvasManager;

                if (!_instance)
                {
                    Debug.LogError("There needs to be one active UILeaderboardManager script on a GameObject in your scene.");
                }
            }

            return _instance;
        }
    }
    #endregion

    public void ShowMenu(
        string leftButton1Text, UnityAction leftButton1Action,
        string leftButton2Text = null, UnityAction leftButton2Action = null,
        string leftButton3Text = null, UnityAction leftButton3Action = null,
        string leftButton4Text = null, UnityAction leftButton4Action = null,
        string leftButton5Text = null, UnityAction leftButton5Action = null,
        string rightButton1Text = null, UnityAction rightButton1Action = null,
        string rightButton2Text = null, UnityAction rightButton2Action = null,
        string rightButton3Text = null, UnityAction rightButton3Action = null,
        string rightButton4Text = null, UnityAction rightButton4Action = null,
        string rightButton5Text = null, UnityAction rightButton5Action = null
        )
    {

        // Each panel's visibility depends only on its first button's text, so a menu giving only
        // rightButton2 keeps the right panel hidden. An empty string still counts as present, so
        // the panel can show while slot 1 is hidden.
        if (leftButton1Text != null)
        {
            this.LeftRootPanel.SetActive(true);
        }
        else
        {
            this.LeftRootPanel.SetActive(false);
        }

        if (rightButton1Text != null)
        {
            this.RightRootPanel.SetActive(true);
        }
        else
        {
            this.RightRootPanel.SetActive(false);
        }

        // Example: ShowMenu("Play", play) shows the left panel with only "Play" and hides every
        // other slot and the right panel.
        CreateButton(this.LeftButton1, this.LeftButton1Text, leftButton1Text, leftButton1Action);
        CreateButton(this.LeftButton2, this.LeftButton2Text, leftButton2Text, leftButton2Action);
        CreateButton(this.LeftButton3, this.LeftButton3Text, leftButton3Text, leftButton3Action);
        CreateButton(this.LeftButton4, this.LeftButton4Text, leftButton4Text, leftButton4Action);
        CreateButton(this.LeftButton5, this.LeftButton5Text, leftButton5Text, leftButton5Action);

        CreateButton(this.RightButton1, this.RightButton1Text, rightButton1Text, rightButton1Action);
        CreateButton(this.RightButton2, this.RightButton2Text, rightButton2Text, rightButton2Action);
        CreateButton(this.RightButton3, this.RightButton3Text, rightButton3Text, rightButton3Action);
        CreateButton(this.RightButton4, this.RightButton4Text, rightButton4Text, rightButton4Action);
        CreateButton(this.RightButton5, this.RightButton5Text, rightButton5Text, rightButton5Action);
    }

    private void CreateButton(Button button, Text text, string str, UnityAction action)
    {
        if (action != null && !string.IsNullOrEmpty(str))
        {
            button.gameObject.SetActive(true);
            text.text = str;
            // Clearing first keeps earlier ShowMenu calls from stacking runtime listeners on a
            // reused button.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(action);
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }
}
