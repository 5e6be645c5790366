/*
 * Shows the three active quests from GameManager in three fixed sets of text fields and lets the
 * player spend a skip token, counted in PlayerPrefs under "ShopItemSkipQuest", to complete one.
 * Start clears "NewQuests" and fills the panels through UpdateInfo. Each QuestNClicked handler
 * checks completion, then the token count, then asks for confirmation through ModalManager. On
 * "Yes", the confirm callback saves the decremented count, completes the quest, redraws, and
 * checks whether all three are done. The cached _quest fields are shared state that UpdateInfo
 * must set before any click handler runs.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#endregion

public class QuestScreenManager : MonoBehaviour
{
    /// <summary>
    /// Set by UpdateInfo and read by the click handlers; they are null until UpdateInfo has run.
    /// </summary>
    private Quest _quest1, _quest2, _quest3;

    public Text Quest1Title;
    public Text Quest1Description;
    public Text Quest1Reward;
    public Text Quest2Title;
    public Text Quest2Description;
    public Text Quest2Reward;
    public Text Quest3Title;
    public Text Quest3Description;
    public Text Quest3Reward;
    
    public List<Quest> AvailableQuests;

	// Use this for initialization
	private void Start ()
    {
        // Resets this key to 0 each time the screen starts.
        PlayerPrefs.SetInt("NewQuests", 0);
	    UpdateInfo();
	}

    /// <summary>
    /// Updated the information in the Quest Boxes.
    /// </summary>
    public void UpdateInfo()
    {
        // Needs at least three entries, since indexes 0 to 2 are read directly and a shorter list
        // throws.
        var quests = GameManager.Instance.GetActiveQuests();

        _quest1 = quests[0];
        _quest2 = quests[1];
        _quest3 = quests[2];

        if (!_quest1.QuestCompleted)
        {
            Quest1Title.text = _quest1.Title;
        }
        else
        {
            Quest1Title.text = "Quest Completed!";
            // Both description and reward take the description's RGB at half alpha, so the reward
            // loses its own tint.
            var col = this.Quest1Description.color;
            this.Quest1Description.color = new Color(col.r, col.g, col.b, 0.5f);
            this.Quest1Reward.color = new Color(col.r, col.g, col.b, 0.5f);
        }

        Quest1Description.text = _quest1.Description;
        // For example, a Reward of 50 shows as "Reward: 50".
        Quest1Reward.text = "Reward: " + _quest1.Reward;

        if (!_quest2.QuestCompleted)
        {
            Quest2Title.text = _quest2.Title;
        }
        else
        {
            Quest2Title.text = "Quest Completed!";
            var col = this.Quest2Description.color;
            this.Quest2Description.color = new Color(col.r, col.g, col.b, 0.5f);
            this.Quest2Reward.color = new Color(col.r, col.g, col.b, 0.5f);
        }

        Quest2Description.text = _quest2.Description;
        Quest2Reward.text = "Reward: " + _quest2.Reward;

        if (!_quest3.QuestCompleted)
        {
            Quest3Title.text = _quest3.Title;
        }
        else
        {
            Quest3Title.text = "Quest Completed!";
            var col = this.Quest3Description.color;
            this.Quest3Description.color = new Color(col.r, col.g, col.b, 0.5f);
            this.Quest3Reward.color = new Color(col.r, col.g, col.b, 0.5f);
        }

        Quest3Description.text = _quest3.Description;
        Quest3Reward.text = "Reward: " + _quest3.Reward;
    }

    /// <summary>
    /// Go back to the main menu.
    /// </summary>
    public void Exit()
    {
        // Loads scene index 1 through the loading screen.
        SceneLoaderManager.Instance.ShowLoadingScene(1);
    }

    /// <summary>
    /// Skip a quest using the "Skip Quest Token".
    /// </summary>
    public void Quest1Clicked()
    {
        // Returns before reading tokens, so a completed quest never costs a token.
        if(this._quest1.QuestCompleted)
        {
            ShowQuestAlreadyCompletedDialog();
            return;
        }

        // Defaults to 0 when the key is missing, which leads to the no-tokens dialog.
        int tokens = PlayerPrefs.GetInt("ShopItemSkipQuest", 0);

        if (tokens > 0)
        {
            // "No" closes with an empty callback; only "Yes" spends the token.
            ModalManager.Instance.ShowDialog(
                "Skip Quest",
                "Do you want to use your \"Skip Quest\" Token on this quest?",
                "No",
                () => { },
                "Yes",
                delegate
                {
                    // tokens was read when the dialog opened and is captured by the closure; with
                    // 3 tokens, --tokens saves 2.
                    PlayerPrefs.SetInt("ShopItemSkipQuest", --tokens);
                    _quest1.MissionComplete();
                    // Redraws first so the quest shows as completed, then checks the refreshed
                    // fields for all three being done.
                    UpdateInfo();
                    CheckIfThereAreQuestsLeft();
                },
                null, null, null, 2, -1);
        }
        else
        {
            ShowNoTokensDialog();
        }
    }    

    /// <summary>
    /// Skip a quest using the "Skip Quest Token".
    /// </summary>
    public void Quest2Clicked()
    {
        // Same flow as Quest1Clicked, for the second slot.
        if (this._quest2.QuestCompleted)
        {
            ShowQuestAlreadyCompletedDialog();
            return;
        }

        int tokens = PlayerPrefs.GetInt("ShopItemSkipQuest", 0);

        if (tokens > 0)
        {
            ModalManager.Instance.ShowDialog(
                "Skip Quest",
                "Do you want to use your \"Skip Quest\" Token on this quest?",
                "No",
                () => { },
                "Yes",
                delegate
                {
                    PlayerPrefs.SetInt("ShopItemSkipQuest", --tokens);
                    _quest2.MissionComplete();
                    UpdateInfo();
                    CheckIfThereAreQuestsLeft();
                },
                null, null, null, 2, -1);
        }
        else
        {
            ShowNoTokensDialog();
        }
    }

    /// <summary>
    /// Skip a quest using the "Skip Quest Token".
    /// </summary>
    public void Quest3Clicked()
    {
        // Same flow as Quest1Clicked, for the third slot.
        if (this._quest3.QuestCompleted)
        {
            ShowQuestAlreadyCompletedDialog();
            return;
        }

        int tokens = PlayerPrefs.GetInt("ShopItemSkipQuest", 0);

        if (tokens > 0)
        {
            ModalManager.Instance.ShowDialog(
                "Skip Quest",
                "Do you want to use your \"Skip Quest\" Token on this quest?",
                "No",
                () => { },
                "Yes",
                delegate
                {
                    PlayerPrefs.SetInt("ShopItemSkipQuest", --tokens);
                    _quest3.MissionComplete();
                    UpdateInfo();
                    CheckIfThereAreQuestsLeft();
                },
                null, null, null, 2, -1);
        }
        else
        {
            ShowNoTokensDialog();
        }
    }

    /// <summary>
    /// Single "Okay" button with a no-op callback.
    /// </summary>
    private void ShowQuestAlreadyCompletedDialog()
    {
        ModalManager.Instance.ShowDialog(
            "Completed",
            "That quest is already complete. Select a non-complete quest if you want to skip it!",
            "Okay",
            delegate{ },
            null, null, null, null, null, -1, -1);
    }

    /// <summary>
    /// Reached when the stored token count is 0 or less.
    /// </summary>
    private void ShowNoTokensDialog()
    {
        ModalManager.Instance.ShowDialog(
            "No Tokens",
            "You need to buy \"Skip Quest Tokens\" from the marketplace to skip quests.",
            "Okay",
            delegate{ },
            null, null, null, null, null, -1, -1);
    }

    private void CheckIfThereAreQuestsLeft()
    {
        // Shows the prompt only when every one of the three cached quests is complete, which
        // happens right after the last one is skipped.
        if(this._quest1.QuestCompleted && _quest2.QuestCompleted && _quest3.QuestCompleted)
        {
            ModalManager.Instance.ShowDialog(
            "Play Games!",
            "You need to play a game to get a fresh set of quests!",
            "Okay",
            delegate { },
            null, null, null, null, null, -1, -1);
        }
    }
}
