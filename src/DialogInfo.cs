using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A dialog waiting in ModalManager's queue: its texts, its three buttons as label and action
/// pairs, its icon and which buttons are green and red.
/// </summary>
public class DialogInfo
{
    public DialogInfo(string title, string message, KeyValuePair<string, UnityAction> button1, KeyValuePair<string, UnityAction> button2, KeyValuePair<string, UnityAction> button3, Sprite image, int greenButton, int redButton)
    {
        Title = title;
        Message = message;
        Button1 = button1;
        Button2 = button2;
        Button3 = button3;
        Image = image;
        GreenButton = greenButton;
        RedButton = redButton;
    }

    public string Title { get; private set; }
    public string Message { get; private set; }
    public KeyValuePair<string, UnityAction> Button1 { get; private set; }
    public KeyValuePair<string, UnityAction> Button2 { get; private set; }
    public KeyValuePair<string, UnityAction> Button3 { get; private set; }
    public Sprite Image { get; private set; }
    public int GreenButton { get; private set; }
    public int RedButton { get; private set; }
}
