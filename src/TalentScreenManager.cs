/*
 * Runs a talent screen of three trees, each with seven buttons over five tiers. The point count
 * and each taken talent are stored as integers in PlayerPrefs. On Awake the point label is filled,
 * each tree's buttons are wired and tinted through SetColorsOnButton, and a first visit starts a
 * chain of guide dialogs. Clicking an available button opens a dialog whose Take action spends one
 * point, marks that talent's key as 1 and calls UpdateForTalentDecrease, which clears every
 * listener and rewires all three trees from the stored values. A tier unlocks only when a talent
 * in the previous tier is stored as taken, which the tree setup methods pass forward through local
 * flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Each talent slot is four Inspector fields: Button, Sprite, Title and Text. Their names match the
/// PlayerPrefs key pattern TreeXTierYTalentZ, except that Button becomes Talent in the key.
/// </summary>
public class TalentScreenManager : MonoBehaviour
{
    /// <summary>
    /// Label showing "Points: " plus the stored Talents count. It is written in Awake and again
    /// after every Take.
    /// </summary>
    public Text PointsShadow;
    /// <summary>
    /// Tree 1 slots have one button in tiers 1, 4 and 5 and two in tiers 2 and 3. A slot's Title,
    /// Text and Image are what its dialog shows, whether that dialog offers Take or only Cancel.
    /// </summary>
    public Button Tree1Tier1Button1;
    public Sprite Tree1Tier1Button1Image;
    public string Tree1Tier1Button1Title;
    public string Tree1Tier1Button1Text;
    public Button Tree1Tier2Button1;
    public Sprite Tree1Tier2Button1Image;
    public string Tree1Tier2Button1Title;
    public string Tree1Tier2Button1Text;
    public Button Tree1Tier2Button2;
    public Sprite Tree1Tier2Button2Image;
    public string Tree1Tier2Button2Title;
    public string Tree1Tier2Button2Text;
    public Button Tree1Tier3Button1;
    public Sprite Tree1Tier3Button1Image;
    public string Tree1Tier3Button1Title;
    public string Tree1Tier3Button1Text;
    public Button Tree1Tier3Button2;
    public Sprite Tree1Tier3Button2Image;
    public string Tree1Tier3Button2Title;
    public string Tree1Tier3Button2Text;
    public Button Tree1Tier4Button1;
    public Sprite Tree1Tier4Button1Image;
    public string Tree1Tier4Button1Title;
    public string Tree1Tier4Button1Text;
    public Button Tree1Tier5Button1;
    public Sprite Tree1Tier5Button1Image;
    public string Tree1Tier5Button1Title;
    public string Tree1Tier5Button1Text;

    /// <summary>
    /// Tree 2 repeats the same seven-slot layout, and SetTree2ButtonListeners reads these fields.
    /// </summary>
    public Button Tree2Tier1Button1;
    public Sprite Tree2Tier1Button1Image;
    public string Tree2Tier1Button1Title;
    public string Tree2Tier1Button1Text;
    public Button Tree2Tier2Button1;
    public Sprite Tree2Tier2Button1Image;
    public string Tree2Tier2Button1Title;
    public string Tree2Tier2Button1Text;
    public Button Tree2Tier2Button2;
    public Sprite Tree2Tier2Button2Image;
    public string Tree2Tier2Button2Title;
    public string Tree2Tier2Button2Text;
    public Button Tree2Tier3Button1;
    public Sprite Tree2Tier3Button1Image;
    public string Tree2Tier3Button1Title;
    public string Tree2Tier3Button1Text;
    public Button Tree2Tier3Button2;
    public Sprite Tree2Tier3Button2Image;
    public string Tree2Tier3Button2Title;
    public string Tree2Tier3Button2Text;
    public Button Tree2Tier4Button1;
    public Sprite Tree2Tier4Button1Image;
    public string Tree2Tier4Button1Title;
    public string Tree2Tier4Button1Text;
    public Button Tree2Tier5Button1;
    public Sprite Tree2Tier5Button1Image;
    public string Tree2Tier5Button1Title;
    public string Tree2Tier5Button1Text;


    /// <summary>
    /// Tree 3 repeats the same seven-slot layout, and SetTree3ButtonListeners reads these fields.
    /// </summary>
    public Button Tree3Tier1Button1;
    public Sprite Tree3Tier1Button1Image;
    public string Tree3Tier1Button1Title;
    public string Tree3Tier1Button1Text;
    public Button Tree3Tier2Button1;
    public Sprite Tree3Tier2Button1Image;
    public string Tree3Tier2Button1Title;
    public string Tree3Tier2Button1Text;
    public Button Tree3Tier2Button2;
    public Sprite Tree3Tier2Button2Image;
    public string Tree3Tier2Button2Title;
    public string Tree3Tier2Button2Text;
    public Button Tree3Tier3Button1;
    public Sprite Tree3Tier3Button1Image;
    public string Tree3Tier3Button1Title;
    public string Tree3Tier3Button1Text;
    public Button Tree3Tier3Button2;
    public Sprite Tree3Tier3Button2Image;
    public string Tree3Tier3Button2Title;
    public string Tree3Tier3Button2Text;
    public Button Tree3Tier4Button1;
    public Sprite Tree3Tier4Button1Image;
    public string Tree3Tier4Button1Title;
    public string Tree3Tier4Button1Text;
    public Button Tree3Tier5Button1;
    public Sprite Tree3Tier5Button1Image;
    public string Tree3Tier5Button1Title;
    public string Tree3Tier5Button1Text;


    private List<Button> TakenTalents;

    /// <summary>
    /// When the screen loads, clears the new-talents counter, shows the current points, wires and
    /// tints all 21 buttons, and on a first visit starts the guide.
    /// </summary>
    private void Awake()
    {
        // Entering the screen resets NewTalents to 0; this class never reads that key, it only
        // clears it.
        PlayerPrefs.SetInt("NewTalents", 0);
        // A missing key reads as 0, so a fresh save shows "Points: 0" and every tier 1 button
        // falls into the dark no-points state.
        var Talents = PlayerPrefs.GetInt("Talents", 0);
        this.PointsShadow.text = "Points: " + Talents;
        // Each setup call reads only the point count and its own tree's keys and writes nothing,
        // so the order of these three calls does not change the result.
        SetTree1ButtonListeners();
        SetTree2ButtonListeners();
        SetTree3ButtonListeners();

        // FirstTimeInTalents defaults to 1, so the guide appears whenever the key has never been
        // written.
        if (PlayerPrefs.GetInt("FirstTimeInTalents", 1) == 1)
        {
            // The flag is cleared before any dialog opens, so the guide does not come back on a
            // later visit even if the player skips it at the first step.
            PlayerPrefs.SetInt("FirstTimeInTalents", 0);
            // Each Continue callback opens the next dialog, giving six steps in order: Talents,
            // Amount, Trees, Tiers, Experience and GoGo!. Each Skip Guide! callback returns
            // without opening anything, which ends the chain at that step.
            ModalManager.Instance.ShowDialog("Talents",
                "Talents improve your play. From small improvements of powerups to devastating abilities such as Inferno and Enemies' Golden",
                "Continue",
                () =>
                {
                    ModalManager.Instance.ShowDialog("Amount",
                        "In the lower left corner you can see how many talents you have left to spend",
                        "Continue",
                        () =>
                        {
                            ModalManager.Instance.ShowDialog("Trees",
                                "There are 3 trees representing improved coin collection, improved point collection and improved survival",
                                "Continue",
                                () =>
                                {
                                    ModalManager.Instance.ShowDialog("Tiers",
                                        "Each tree consists of 5 tiers. You must have atleast placed one talent point in the previous tier to unlock the current tier",
                                        "Continue",
                                        () =>
                                        {
                                            ModalManager.Instance.ShowDialog("Experience",
                                                "You gain a talent point for each 4 multipliers you get. Multipliers is earned through play of the game",
                                                "Continue",
                                                () =>
                                                {
                                                    // This is the last step, and both of its callbacks
                                                    // are empty, so no dialog follows it whichever
                                                    // button is pressed.
                                                    ModalManager.Instance.ShowDialog(
                                                        "GoGo!", "What are you waiting for? Go pick some awesome talents!",
                                                        "Continue", () => { }, "Skip Guide!", () => { });
                                                },
                                                "Skip Guide!",
                                                () =>
                                                {
                                                    return;
                                                });
                                        },
                                        "Skip Guide!",
                                        () =>
                                        {
                                            return;
                                        });
                                },
                                "Skip Guide!",
                                () =>
                                {
                                    return;
                                });
                        },
                        "Skip Guide!",
                        () =>
                        {
                            return;
                        });
                },
                "Skip Guide!",
                () =>
                {
                    return;
                });
        }
    }

    /// <summary>
    /// Wires tree 3 in tier order. For each slot it first adds a listener that offers Take.
    /// SetColorsOnButton then either keeps that listener or replaces it with a Cancel-only dialog,
    /// and tints the button. The local flags link the tiers: each call reads the previous tier's
    /// flag by value and may set its own tier's flag by ref. Each call must therefore come after
    /// the calls that set the flag it reads.
    /// </summary>
    private void SetTree3ButtonListeners()
    {
        // One flag per tier, all false until SetColorsOnButton finds a taken talent in that tier;
        // tier 5's flag is declared next to its own call.
        var tree3tier1talent1isEnabled = false;
        var tree3tier2taletns = false;
        var tree3tier3talents = false;
        bool tree3tier4talents = false;
        // Read once, so every slot in this tree is judged against the same point count; a missing
        // key gives 0.
        int talents = PlayerPrefs.GetInt("Talents");

        // The Take listener goes on before SetColorsOnButton runs because only the available
        // branch keeps it. The locked, taken and no-points branches all remove it.
        Tree3Tier1Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree3Tier1Button1Title,
                Tree3Tier1Button1Text,
                "Take",
                () =>
                {
                    TakeTree3Tier1Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon:Tree3Tier1Button1Image);
        });

        // Tier 1 has no earlier tier, so true is passed and this slot is never in the locked
        // state.
        this.SetColorsOnButton("Tree3Tier1Talent1",
            Tree3Tier1Button1Title,
            Tree3Tier1Button1Text,
            Tree3Tier1Button1Image,
            Tree3Tier1Button1,
            talents,
            true,
            ref tree3tier1talent1isEnabled);


        Tree3Tier2Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree3Tier2Button1Title,
                Tree3Tier2Button1Text,
                "Take",
                () =>
                {
                    TakeTree3Tier2Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree3Tier2Button1Image);
        });
        // tree3tier1talent1isEnabled is passed by value, so it must already hold the result of the
        // tier 1 call above.
        this.SetColorsOnButton("Tree3Tier2Talent1",
            Tree3Tier2Button1Title,
            Tree3Tier2Button1Text,
            Tree3Tier2Button1Image,
            Tree3Tier2Button1,
            talents,
            tree3tier1talent1isEnabled,
            ref tree3tier2taletns);

        Tree3Tier2Button2.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree3Tier2Button2Title,
                Tree3Tier2Button2Text,
                "Take",
                () =>
                {
                    TakeTree3Tier2Button2();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree3Tier2Button2Image);
        });
        // Both tier 2 slots write the same ref flag, and neither resets it to false, so taking
        // either one unlocks tier 3.
        this.SetColorsOnButton("Tree3Tier2Talent2",
            Tree3Tier2Button2Title,
            Tree3Tier2Button2Text,
            Tree3Tier2Button2Image,
            Tree3Tier2Button2,
            talents,
            tree3tier1talent1isEnabled,
            ref tree3tier2taletns);

        Tree3Tier3Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree3Tier3Button1Title,
                Tree3Tier3Button1Text,
                "Take",
                () =>
                {
                    TakeTree3Tier3Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree3Tier3Button1Image);
        });
        // Tier 3 slots read the shared tier 2 flag. For example, if only Tree3Tier2Talent2 is
        // stored as 1, the second tier 2 call sets the flag true, and both tier 3 buttons are then
        // judged as unlocked.
        this.SetColorsOnButton("Tree3Tier3Talent1",
            Tree3Tier3Button1Title,
            Tree3Tier3Button1Text,
            Tree3Tier3Button1Image,
            Tree3Tier3Button1,
            talents,
            tree3tier2taletns,
            ref tree3tier3talents);

        Tree3Tier3Button2.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree3Tier3Button2Title,
                Tree3Tier3Button2Text,
                "Take",
                () =>
                {
                    TakeTree3Tier3Button2();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree3Tier3Button2Image);
        });
        this.SetColorsOnButton("Tree3Tier3Talent2",
            Tree3Tier3Button2Title,
            Tree3Tier3Button2Text,
            Tree3Tier3Button2Image,
            Tree3Tier3Button2,
            talents,
            tree3tier2taletns,
            ref tree3tier3talents);

        Tree3Tier4Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree3Tier4Button1Title,
                Tree3Tier4Button1Text,
                "Take",
                () =>
                {
                    TakeTree3Tier4Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree3Tier4Button1Image);
        });
        // Tier 4 reads the flag that either tier 3 slot may have set.
        this.SetColorsOnButton("Tree3Tier4Talent1",
            Tree3Tier4Button1Title,
            Tree3Tier4Button1Text,
            Tree3Tier4Button1Image,
            Tree3Tier4Button1,
            talents,
            tree3tier3talents,
            ref tree3tier4talents);

        Tree3Tier5Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree3Tier5Button1Title,
                Tree3Tier5Button1Text,
                "Take",
                () =>
                {
                    TakeTree3Tier5Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree3Tier5Button1Image);
        });
        var tree3tier5talent1isEnabled = false;
        // Tier 5 unlocks only when Tree3Tier4Talent1 is stored as taken and tier 4 was itself
        // unlocked, because the tier 4 flag is set only in the taken branch.
        this.SetColorsOnButton("Tree3Tier5Talent1",
            Tree3Tier5Button1Title,
            Tree3Tier5Button1Text,
            Tree3Tier5Button1Image,
            Tree3Tier5Button1,
            talents,
            tree3tier4talents,
            ref tree3tier5talent1isEnabled);
    }
    /// <summary>
    /// Same wiring as SetTree3ButtonListeners, applied to the tree 2 fields and the Tree2 keys. See
    /// that method for the per-slot steps and why the calls must stay in tier order.
    /// </summary>
    private void SetTree2ButtonListeners()
    {
        var tree2tier1talent1isEnabled = false;
        var tree2tier2taletns = false;
        var tree2tier3talents = false;
        bool tree2tier4talents = false;
        // Read on every call, so the rebuild after a Take sees the reduced count.
        int talents = PlayerPrefs.GetInt("Talents");

        Tree2Tier1Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree2Tier1Button1Title,
                Tree2Tier1Button1Text,
                "Take",
                () =>
                {
                    TakeTree2Tier1Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree2Tier1Button1Image);
        });

        // Tier 1 is always unlocked, so its state depends only on whether Tree2Tier1Talent1 is
        // taken and whether any points remain.
        this.SetColorsOnButton("Tree2Tier1Talent1",
            Tree2Tier1Button1Title,
            Tree2Tier1Button1Text,
            Tree2Tier1Button1Image,
            Tree2Tier1Button1,
            talents,
            true,
            ref tree2tier1talent1isEnabled);


        Tree2Tier2Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree2Tier2Button1Title,
                Tree2Tier2Button1Text,
                "Take",
                () =>
                {
                    TakeTree2Tier2Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree2Tier2Button1Image);
        });
        this.SetColorsOnButton("Tree2Tier2Talent1",
            Tree2Tier2Button1Title,
            Tree2Tier2Button1Text,
            Tree2Tier2Button1Image,
            Tree2Tier2Button1,
            talents,
            tree2tier1talent1isEnabled,
            ref tree2tier2taletns);

        Tree2Tier2Button2.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree2Tier2Button2Title,
                Tree2Tier2Button2Text,
                "Take",
                () =>
                {
                    TakeTree2Tier2Button2();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree2Tier2Button2Image);
        });
        // Shares tree2tier2taletns with the slot above, so either tier 2 talent unlocks tier 3.
        this.SetColorsOnButton("Tree2Tier2Talent2",
            Tree2Tier2Button2Title,
            Tree2Tier2Button2Text,
            Tree2Tier2Button2Image,
            Tree2Tier2Button2,
            talents,
            tree2tier1talent1isEnabled,
            ref tree2tier2taletns);

        Tree2Tier3Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree2Tier3Button1Title,
                Tree2Tier3Button1Text,
                "Take",
                () =>
                {
                    TakeTree2Tier3Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree2Tier3Button1Image);
        });
        // Tree 2's tier 3 slots unlock when either tier 2 slot is stored as taken.
        this.SetColorsOnButton("Tree2Tier3Talent1",
            Tree2Tier3Button1Title,
            Tree2Tier3Button1Text,
            Tree2Tier3Button1Image,
            Tree2Tier3Button1,
            talents,
            tree2tier2taletns,
            ref tree2tier3talents);

        Tree2Tier3Button2.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree2Tier3Button2Title,
                Tree2Tier3Button2Text,
                "Take",
                () =>
                {
                    TakeTree2Tier3Button2();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree2Tier3Button2Image);
        });
        this.SetColorsOnButton("Tree2Tier3Talent2",
            Tree2Tier3Button2Title,
            Tree2Tier3Button2Text,
            Tree2Tier3Button2Image,
            Tree2Tier3Button2,
            talents,
            tree2tier2taletns,
            ref tree2tier3talents);

        Tree2Tier4Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree2Tier4Button1Title,
                Tree2Tier4Button1Text,
                "Take",
                () =>
                {
                    TakeTree2Tier4Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree2Tier4Button1Image);
        });
        // Tier 4 reads the tier 3 flag, which either tier 3 call may have set to true.
        this.SetColorsOnButton("Tree2Tier4Talent1",
            Tree2Tier4Button1Title,
            Tree2Tier4Button1Text,
            Tree2Tier4Button1Image,
            Tree2Tier4Button1,
            talents,
            tree2tier3talents,
            ref tree2tier4talents);

        Tree2Tier5Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree2Tier5Button1Title,
                Tree2Tier5Button1Text,
                "Take",
                () =>
                {
                    TakeTree2Tier5Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree2Tier5Button1Image);
        });
        var tree2tier5talent1isEnabled = false;
        this.SetColorsOnButton("Tree2Tier5Talent1",
            Tree2Tier5Button1Title,
            Tree2Tier5Button1Text,
            Tree2Tier5Button1Image,
            Tree2Tier5Button1,
            talents,
            tree2tier4talents,
            ref tree2tier5talent1isEnabled);
    }

    /// <summary>
    /// Same wiring for tree 1, its fields and its Tree1 keys, with the same requirement that calls
    /// stay in tier order.
    /// </summary>
    private void SetTree1ButtonListeners()
    {
        var tree1tier1talent1isEnabled = false;
        var tree1tier2taletns = false;
        var tree1tier3talents = false;
        bool tree1tier4talents = false;
        int talents = PlayerPrefs.GetInt("Talents");

        Tree1Tier1Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree1Tier1Button1Title,
                Tree1Tier1Button1Text,
                "Take",
                () =>
                {
                    TakeTree1Tier1Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree1Tier1Button1Image);
        });

        // Tier 1 passes true, so it can only be taken, available or out of points, never locked.
        this.SetColorsOnButton("Tree1Tier1Talent1",
            Tree1Tier1Button1Title,
            Tree1Tier1Button1Text,
            Tree1Tier1Button1Image,
            Tree1Tier1Button1,
            talents,
            true,
            ref tree1tier1talent1isEnabled);


        Tree1Tier2Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree1Tier2Button1Title,
                Tree1Tier2Button1Text,
                "Take",
                () =>
                {
                    TakeTree1Tier2Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree1Tier2Button1Image);
        });
        // Reads tier 1's flag after the tier 1 call has set it. Moving this call above that one
        // would leave tier 2 locked even after tier 1 is taken.
        this.SetColorsOnButton("Tree1Tier2Talent1",
            Tree1Tier2Button1Title,
            Tree1Tier2Button1Text,
            Tree1Tier2Button1Image,
            Tree1Tier2Button1,
            talents,
            tree1tier1talent1isEnabled,
            ref tree1tier2taletns);

        Tree1Tier2Button2.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree1Tier2Button2Title,
                Tree1Tier2Button2Text,
                "Take",
                () =>
                {
                    TakeTree1Tier2Button2();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree1Tier2Button2Image);
        });
        this.SetColorsOnButton("Tree1Tier2Talent2",
            Tree1Tier2Button2Title,
            Tree1Tier2Button2Text,
            Tree1Tier2Button2Image,
            Tree1Tier2Button2,
            talents,
            tree1tier1talent1isEnabled,
            ref tree1tier2taletns);

        Tree1Tier3Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree1Tier3Button1Title,
                Tree1Tier3Button1Text,
                "Take",
                () =>
                {
                    TakeTree1Tier3Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree1Tier3Button1Image);
        });
        this.SetColorsOnButton("Tree1Tier3Talent1",
            Tree1Tier3Button1Title,
            Tree1Tier3Button1Text,
            Tree1Tier3Button1Image,
            Tree1Tier3Button1,
            talents,
            tree1tier2taletns,
            ref tree1tier3talents);

        Tree1Tier3Button2.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree1Tier3Button2Title,
                Tree1Tier3Button2Text,
                "Take",
                () =>
                {
                    TakeTree1Tier3Button2();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree1Tier3Button2Image);
        });
        // Shares tree1tier3talents with the slot above, so taking either tier 3 talent unlocks
        // tier 4.
        this.SetColorsOnButton("Tree1Tier3Talent2",
            Tree1Tier3Button2Title,
            Tree1Tier3Button2Text,
            Tree1Tier3Button2Image,
            Tree1Tier3Button2,
            talents,
            tree1tier2taletns,
            ref tree1tier3talents);

        Tree1Tier4Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree1Tier4Button1Title,
                Tree1Tier4Button1Text,
                "Take",
                () =>
                {
                    TakeTree1Tier4Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree1Tier4Button1Image);
        });
        this.SetColorsOnButton("Tree1Tier4Talent1",
            Tree1Tier4Button1Title,
            Tree1Tier4Button1Text,
            Tree1Tier4Button1Image,
            Tree1Tier4Button1,
            talents,
            tree1tier3talents,
            ref tree1tier4talents);

        Tree1Tier5Button1.onClick.AddListener(() =>
        {
            ModalManager.Instance.ShowDialog(Tree1Tier5Button1Title,
                Tree1Tier5Button1Text,
                "Take",
                () =>
                {
                    TakeTree1Tier5Button1();
                },
                "Cancel",
                () =>
                {
                    return;
                },
                icon: Tree1Tier5Button1Image);
        });
        var tree1tier5talent1isEnabled = false;
        // Tier 5 unlocks only when Tree1Tier4Talent1 is stored as taken and tier 4 was itself
        // unlocked.
        this.SetColorsOnButton("Tree1Tier5Talent1",
            Tree1Tier5Button1Title,
            Tree1Tier5Button1Text,
            Tree1Tier5Button1Image,
            Tree1Tier5Button1,
            talents,
            tree1tier4talents,
            ref tree1tier5talent1isEnabled);
    }

    /// <summary>
    /// Picks one of four states for a slot, checked in this order: locked, taken, available, no
    /// points. The first matching branch sets the tint through the button's CanvasRenderer and
    /// decides whether the caller's Take listener survives. Only the taken branch writes
    /// enableTier, and it only ever sets it to true, so callers that share one flag get an OR over
    /// their slots.
    /// </summary>
    private void SetColorsOnButton(string safeName,
        string title,
        string text,
        Sprite image,
        Button button,
        int talents,
        bool thisTierEnabled, ref bool enableTier)
    {
        // Locked means the previous tier has no taken talent. Because this check comes first, a
        // talent stored as 1 still shows as locked, and does not unlock the next tier, while its
        // own tier is locked.
        if (!thisTierEnabled)
        {

            // Drops the Take listener the caller just added, so a locked slot can be read about
            // but not bought.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                ModalManager.Instance.ShowDialog(title,
                    text,
                    "Cancel",
                    () =>
                    {
                        return;
                    },
                    icon: image);
            });

            // A near-black tint marks a slot that cannot be taken; the no-points branch uses the
            // same colour.
            button.GetComponent<CanvasRenderer>().SetColor(new Color(0.1f, 0.1f, 0.1f));
        }
        else if (PlayerPrefs.GetInt(safeName, 0) == 1)
        {
            // Taken means the key is stored as 1. The Take option is removed so no second point
            // can be spent on this talent, and the dialog only describes it.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                ModalManager.Instance.ShowDialog(title,
                    text,
                    "Cancel",
                    () =>
                    {
                        return;
                    },
                    icon: image);
            });
            // Red marks a taken talent.
            button.GetComponent<CanvasRenderer>().SetColor(new Color(1, 0, 0));
            // Unlocks the next tier for the caller; slots that are not taken leave the flag as it
            // was.
            enableTier = true;
        }
        else if(talents >0)
        {

            // Available means unlocked, not taken and at least one point left. The caller's Take
            // listener is kept and the slot is tinted green.
            button.GetComponent<CanvasRenderer>().SetColor(new Color(0, 1, 0));
            // Only this branch sets interactable; the others leave it as it was and change what a
            // click does by swapping the listener.
            button.interactable = true;
        }
        else
        {
            // No points means talents is 0 or less. The slot gets only a Cancel dialog and the
            // same dark tint as a locked one.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                ModalManager.Instance.ShowDialog(title,
                    text,
                    "Cancel",
                    () =>
                    {
                        return;
                    },
                    icon: image);
            });
            button.GetComponent<CanvasRenderer>().SetColor(new Color(0.1f, 0.1f, 0.1f));
        }
    }

    /// <summary>
    /// Refreshes the screen after a point is spent: the label is rewritten from the stored count
    /// and every slot is rewired from scratch.
    /// </summary>
    private void UpdateForTalentDecrease()
    {
        var Talents = PlayerPrefs.GetInt("Talents", 0);
        this.PointsShadow.text = "Points: " + Talents;
        // All 21 buttons are cleared first because each setup call adds a new Take listener.
        // Without this, an available button would keep its old listener as well, and a click would
        // open one Take dialog per past refresh.
        Tree1Tier1Button1.onClick.RemoveAllListeners();
        Tree1Tier2Button1.onClick.RemoveAllListeners();
        Tree1Tier2Button2.onClick.RemoveAllListeners();
        Tree1Tier3Button1.onClick.RemoveAllListeners();
        Tree1Tier3Button2.onClick.RemoveAllListeners();
        Tree1Tier4Button1.onClick.RemoveAllListeners();
        Tree1Tier5Button1.onClick.RemoveAllListeners();

        Tree2Tier1Button1.onClick.RemoveAllListeners();
        Tree2Tier2Button1.onClick.RemoveAllListeners();
        Tree2Tier2Button2.onClick.RemoveAllListeners();
        Tree2Tier3Button1.onClick.RemoveAllListeners();
        Tree2Tier3Button2.onClick.RemoveAllListeners();
        Tree2Tier4Button1.onClick.RemoveAllListeners();
        Tree2Tier5Button1.onClick.RemoveAllListeners();

        Tree3Tier1Button1.onClick.RemoveAllListeners();
        Tree3Tier2Button1.onClick.RemoveAllListeners();
        Tree3Tier2Button2.onClick.RemoveAllListeners();
        Tree3Tier3Button1.onClick.RemoveAllListeners();
        Tree3Tier3Button2.onClick.RemoveAllListeners();
        Tree3Tier4Button1.onClick.RemoveAllListeners();
        Tree3Tier5Button1.onClick.RemoveAllListeners();

        // Rewiring rereads Talents and every talent key, so the slot just taken turns red and the
        // next tier can unlock in the same pass.
        SetTree1ButtonListeners();
        SetTree2ButtonListeners();
        SetTree3ButtonListeners();
    }

    /// <summary>
    /// Spends one point on Tree1Tier5Talent1. Example: with Talents at 3, the count is stored as 2,
    /// the key becomes 1, and the refresh shows "Points: 2" with this button red. Every Take method
    /// below follows the same three steps and differs only in the key it writes.
    /// </summary>
    private void TakeTree1Tier5Button1()
    {
        // Reads the stored count rather than the value captured at setup, so it reflects any
        // earlier spend; a missing key reads as 0.
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        // This is the key that SetColorsOnButton checks for the value 1 to mark the slot as taken.
        PlayerPrefs.SetInt("Tree1Tier5Talent1", 1);
        // Must run after both writes so the rebuild sees the new count and the taken key.
        UpdateForTalentDecrease();
    }
    private void TakeTree1Tier4Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree1Tier4Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree1Tier3Button2()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree1Tier3Talent2", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree1Tier3Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree1Tier3Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree1Tier2Button2()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree1Tier2Talent2", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree1Tier2Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree1Tier2Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree1Tier1Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree1Tier1Talent1", 1);
        UpdateForTalentDecrease();
    }

    /// <summary>
    /// Tree 2 Take methods follow the same steps as tree 1, each writing its Tree2 key.
    /// </summary>
    private void TakeTree2Tier5Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree2Tier5Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree2Tier4Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree2Tier4Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree2Tier3Button2()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree2Tier3Talent2", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree2Tier3Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree2Tier3Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree2Tier2Button2()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree2Tier2Talent2", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree2Tier2Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree2Tier2Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree2Tier1Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree2Tier1Talent1", 1);
        UpdateForTalentDecrease();
    }



    /// <summary>
    /// Tree 3 Take methods follow the same steps, each writing its Tree3 key.
    /// </summary>
    private void TakeTree3Tier5Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree3Tier5Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree3Tier4Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree3Tier4Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree3Tier3Button2()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree3Tier3Talent2", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree3Tier3Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree3Tier3Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree3Tier2Button2()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree3Tier2Talent2", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree3Tier2Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree3Tier2Talent1", 1);
        UpdateForTalentDecrease();
    }
    private void TakeTree3Tier1Button1()
    {
        var talents = PlayerPrefs.GetInt("Talents") - 1;
        PlayerPrefs.SetInt("Talents", talents);
        PlayerPrefs.SetInt("Tree3Tier1Talent1", 1);
        UpdateForTalentDecrease();
    }

    /// <summary>
    /// Loads the scene at build index 1. Each take was already written to PlayerPrefs when it
    /// happened, and this method does no other work.
    /// </summary>
    public void Exit()
    {
        SceneManager.LoadScene(1);
    }
}
