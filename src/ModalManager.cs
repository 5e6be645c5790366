using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModalManager : MonoBehaviour
{
    public bool IsADialogShowing { get { return ModalDialogRoot.active; } }

    public GameObject ModalDialogRoot;
    public Text Title;
    public Text Description;
    public Image ImageIcon;
    public Button Button1; 
    public Text Button1Text;
    public Button Button2;
    public Text Button2Text;
    public Button Button3;
    public Text Button3Text;
    public Sprite GreenButton;
    public Sprite RedButton;
    public Sprite NormalButton;

    private Queue<DialogInfo> QueuedDialogs;

    private static ModalManager _instance;

    /// <summary>
    /// Gets an instance of the ModalManager.
    /// </summary>
    /// <value> The instance.</value>
    public static ModalManager Instance
    {
        get
        {
            if (!_instance)
            {
                // The first instance found is cached. If none is found, an error is logged and
                // null is returned.
                _instance = FindObjectOfType(typeof(ModalManager)) as ModalManager;
                if (!_instance)
                {
                    Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // The queue exists only after Awake, so QueueDialog and CloseDialog depend on Awake having
        // run.
        QueuedDialogs = new Queue<DialogInfo>();
    }

    /// <summary>
    /// Displays a dialog with the specified title, text and button action(s). 
    /// </summary>
    /// <param name="title">The title of the dialog.</param>
    /// <param name="text">The text shown in the dialog.</param>
    /// <param name="button1Text">The text shown on button 1.</param>
    /// <param name="button1Action">The method to execute when button 1 is pressed.</param>
    /// <param name="button2Text">The text shown on button 2.</param>
    /// <param name="button2Action">The method to execute when button 2 is pressed.</param>
    /// <param name="button3Text">The text shown on button 3.</param>
    /// <param name="button3Action">The method to execute when button 3 is pressed.</param>
    /// <param name="icon">An optional icon.</param>
    public void ShowDialog(string title, string text, string button1Text, UnityAction button1Action, string button2Text = null, UnityAction button2Action = null, string button3Text = null, UnityAction button3Action = null, Sprite icon = null, int greenButton = -1, int redButton = -1)
    {
        // This shows the dialog at once and never queues. Calling it while a dialog is open
        // overwrites that dialog's text, buttons and icon.
        ModalDialogRoot.SetActive(true);

        Description.gameObject.SetActive(true);
        Description.text = text;
        Title.gameObject.SetActive(true);
        Title.text = title;

        // A null text hides the button and ignores its action. An empty string still shows the
        // button.
        if (button1Text != null)
        {
            Button1.gameObject.SetActive(true);
            // Green is checked first, so if both indexes name the same button it turns green. The
            // default of -1, or any value outside 1 to 3, leaves the button with the normal
            // sprite.
            if (greenButton == 1) Button1.gameObject.GetComponent<Image>().sprite = GreenButton; else if (redButton == 1) Button1.gameObject.GetComponent<Image>().sprite = RedButton; else Button1.gameObject.GetComponent<Image>().sprite = NormalButton;
            Button1Text.text = button1Text;
            // The three buttons are reused by every dialog. Without this, actions from earlier
            // dialogs would fire as well.
            Button1.onClick.RemoveAllListeners();
            // CloseDialog is added before the caller's action, so the dialog is hidden and any
            // queued dialog is opened before that action runs.
            Button1.onClick.AddListener(CloseDialog);
            Button1.onClick.AddListener(button1Action);
        }
        else
        {
            Button1.gameObject.SetActive(false);
        }

        if (button2Text != null)
        {
            Button2.gameObject.SetActive(true);
            if (greenButton == 2) Button2.gameObject.GetComponent<Image>().sprite = GreenButton; else if (redButton == 2) Button2.gameObject.GetComponent<Image>().sprite = RedButton; else Button2.gameObject.GetComponent<Image>().sprite = NormalButton;
            Button2Text.text = button2Text;
            Button2.onClick.RemoveAllListeners();
            Button2.onClick.AddListener(CloseDialog);
            Button2.onClick.AddListener(button2Action);
        }
        else
        {
            Button2.gameObject.SetActive(false);
        }

        if (button3Text != null)
        {
            Button3.gameObject.SetActive(true);
            if (greenButton == 3) Button3.gameObject.GetComponent<Image>().sprite = GreenButton; else if (redButton == 3) Button3.gameObject.GetComponent<Image>().sprite = RedButton; else Button3.gameObject.GetComponent<Image>().sprite = NormalButton;
            Button3Text.text = button3Text;
            Button3.onClick.RemoveAllListeners();
            Button3.onClick.AddListener(CloseDialog);
            Button3.onClick.AddListener(button3Action);
        }
        else
        {
            Button3.gameObject.SetActive(false);
        }

        // A null icon hides the image so the previous dialog's icon is not shown.
        if(icon != null)
        {
            ImageIcon.gameObject.SetActive(true);
            ImageIcon.sprite = icon;
        }
        else
        {
            ImageIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the currently open dialog. Also, checks if any dialogs are in the queued dialogs to open. 
    /// </summary>
    void CloseDialog()
    {
        // The root is hidden first. ShowDialog then reactivates it only if a queued dialog is
        // waiting.
        ModalDialogRoot.SetActive(false);
        if (QueuedDialogs.Any())
        {
            var dialogToOpen = QueuedDialogs.Dequeue();
            ShowDialog(dialogToOpen.Title, dialogToOpen.Message, dialogToOpen.Button1.Key, dialogToOpen.Button1.Value, dialogToOpen.Button2.Key, dialogToOpen.Button2.Value, dialogToOpen.Button3.Key, dialogToOpen.Button3.Value, dialogToOpen.Image, dialogToOpen.GreenButton, dialogToOpen.RedButton);
        }
    }

    /// <summary>
    /// Queues the dialog.
    /// </summary>
    /// <param name="title">The title.</param>
    /// <param name="text">The text.</param>
    /// <param name="button1Text">The button1 text.</param>
    /// <param name="button1Action">The button1 action.</param>
    /// <param name="button2Text">The button2 text.</param>
    /// <param name="button2Action">The button2 action.</param>
    /// <param name="button3Text">The button3 text.</param>
    /// <param name="button3Action">The button3 action.</param>
    /// <param name="iconImage">The icon image.</param>
    internal void QueueDialog(string title, string text, string button1Text, UnityAction button1Action, string button2Text = null, UnityAction button2Action = null, string button3Text = null, UnityAction button3Action = null, Sprite iconImage = null, int greenButton = -1, int redButton = -1)
    {
        // If the root is not active in the hierarchy, the dialog opens now. Otherwise it waits and
        // opens in first-in, first-out order as each dialog closes.
        if(!ModalDialogRoot.activeInHierarchy)
        {
            ShowDialog(title, text, button1Text, button1Action, button2Text, button2Action, button3Text, button3Action, iconImage, greenButton, redButton);
        }
        else
        {
            // Text and action are stored as pairs so CloseDialog can pass them back unchanged. A
            // null text still hides that button when the dialog opens.
            KeyValuePair<string, UnityAction> button1 = new KeyValuePair<string, UnityAction>(button1Text, button1Action);
            KeyValuePair<string, UnityAction> button2 = new KeyValuePair<string, UnityAction>(button2Text, button2Action);
            KeyValuePair<string, UnityAction> button3 = new KeyValuePair<string, UnityAction>(button3Text, button3Action);
            QueuedDialogs.Enqueue(new DialogInfo(title, text, button1, button2, button3, iconImage, greenButton, redButton)); 
        }
    }
}
