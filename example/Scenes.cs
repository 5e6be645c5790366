// The host's scene table by build index: the objects, names, tags and inspector wiring each scene's
// scripts look up, as the engine's editor would hold them. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Scripts;
using Assets.Scripts.EnemyScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.LevelScripts;
using Assets.Scripts.LevelScripts.PowerUps;
using Assets.Scripts.MenuScripts;
using Assets.Scripts.CharacterScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets._2D;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// These are the names of the clips the AudioManager receives, in this order. Each becomes
        /// a one-second clip through Clip.
        /// </summary>
        private static readonly string[] Sounds =
        {
            "Start", "Positive", "GameOver", "Shot", "OpenDoor", "Carefull", "Reward", "Highscore", "TryAgain"
        };

        /// <summary>
        /// Host.Start calls this and then loads scene 0, so the handler is in place before any
        /// scene loads and every loaded scene gets built by Load. Each call adds another handler.
        /// </summary>
        public static void Install()
        {
            SceneManager.sceneLoaded += (scene, mode) => Load(scene.buildIndex);
        }

        /// <summary>
        /// Maps a build index to its builder. Indices 2 and 4 share the plain level and 8 is the
        /// tutorial level. Any index outside 0 to 9 throws before anything is built.
        /// </summary>
        private static void Load(int index)
        {
            List<GameObject> roots;
            switch (index)
            {
                case 0: roots = Splash(); break;
                case 1: roots = Menu(); break;
                case 2: case 4: roots = Level(false); break;
                case 3: roots = GameOver(); break;
                case 5: roots = Market(); break;
                case 6: roots = Talents(); break;
                case 7: roots = Quests(); break;
                case 8: roots = Level(true); break;
                case 9: roots = Settings(); break;
                default: throw new ArgumentException("No scene " + index);
            }
            // Roots are switched on in list order, so the order each builder returns is the order
            // its objects are activated.
            foreach (var go in roots) go.SetActive(true);
        }

        private static AudioClip Clip(string name)
        {
            // Creates 44100 samples, one channel, at 44100 per second: a one-second mono clip that
            // is not streamed.
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        private static GameObject MainCamera()
        {
            // The object is named "Main Camera" because Host.Frames finds the camera by that exact
            // name on every frame.
            var camera = Obj("Main Camera", null, "MainCamera");
            camera.AddComponent<Camera>();
            return camera;
        }

        /// <summary>
        /// Builds the modal dialog: ModalManager on the root and an inactive dialog child. The
        /// dialog has three buttons with empty labels, and each button's Text is handed over too.
        /// </summary>
        private static GameObject Dialog()
        {
            var root = Obj("Modal");
            var modal = root.AddComponent<ModalManager>();
            var dialog = Obj("ModalDialog", root, active: false);
            // Host.Click prefers selectables under BringModalToFrontScript. Host.Show leaves texts
            // under it out of its label list and prints the dialog on its own line instead.
            dialog.AddComponent<BringModalToFrontScript>();
            modal.ModalDialogRoot = dialog;
            modal.Title = Label("Title", dialog);
            modal.Description = Label("Description", dialog);
            modal.ImageIcon = Picture("Icon", dialog);
            modal.Button1 = Button("Button1", dialog, "");
            modal.Button1Text = modal.Button1.GetComponentInChildren<Text>();
            modal.Button2 = Button("Button2", dialog, "");
            modal.Button2Text = modal.Button2.GetComponentInChildren<Text>();
            modal.Button3 = Button("Button3", dialog, "");
            modal.Button3Text = modal.Button3.GetComponentInChildren<Text>();
            // The three button styles are blank sprites.
            modal.GreenButton = Blank("GreenButton");
            modal.RedButton = Blank("RedButton");
            modal.NormalButton = Blank("NormalButton");
            return root;
        }

        /// <summary>
        /// Builds the scene loader, with an inactive loading canvas holding its text.
        /// </summary>
        private static GameObject Loader()
        {
            var root = Obj("SceneLoader");
            var loader = root.AddComponent<SceneLoaderManager>();
            var canvas = Obj("LoadingCanvas", root, active: false);
            // Fields are named by string here, so the strings must match SceneLoaderManager's
            // member names exactly. The same holds for every Set call below.
            Set(loader, "_loadingText", Label("LoadingText", canvas));
            Set(loader, "_canvas", canvas);
            return root;
        }

        /// <summary>Camera, dialog and loader, which every scene has.</summary>
        private static List<GameObject> Common()
        {
            // The order is fixed: camera at index 0 and loader root at index 2. Level, Menu and
            // Market read these by index.
            return new List<GameObject> { MainCamera(), Dialog(), Loader() };
        }

        /// <summary>
        /// Builds scene 0: the game manager, data access and audio, plus the splash and the
        /// Facebook object, along with the common three.
        /// </summary>
        private static List<GameObject> Splash()
        {
            var manager = Obj("GameManager");
            var gm = manager.AddComponent<GameManager>();
            var text = Engine.Prefab("AmazingText");
            Body(text);
            Renderer(text);
            text.AddComponent<AmazingTextScript>();
            gm.AmazingText = text;
            gm.TryAgainClip = Clip("TryAgain");
            gm.PlusOneHeart = Blank("PlusOneHeart");
            gm.FireRainIcon = Blank("FireRain");
            gm.FlyBabyIcon = Blank("FlyBaby");
            gm.DoubleCoinIcon = Blank("DoubleCoinBooster");
            gm.MultiplierIcon = Blank("MultiplierBooster");
            gm.HeadstartIcon = Blank("Headstart");
            gm.ImmunityIcon = Blank("Immunity");
            gm.EnemiesToChestsIcon = Blank("EnemiesToChests");
            gm.DoubleCoins = Blank("DoubleCoins");
            gm.Invinsible = Blank("Invinsible");
            gm.Magnet = Blank("Magnet");
            // Three empty placeholder slots are created. The possible power-ups are the same three
            // sprites assigned just above.
            gm.PowerUpPlaceHolders = new List<Image> { null, null, null };
            gm.PossiblePowerUps = new List<Sprite> { gm.Magnet, gm.DoubleCoins, gm.Invinsible };

            var data = Obj("DataAccess");
            data.AddComponent<DataAccess>();
            var sound = Obj("AudioManager");
            var audio = sound.AddComponent<AudioManager>();
            // One clip is made per name in Sounds, in order. The music clip has 44100 × 60
            // samples, which is sixty seconds at 44100 per second.
            audio.Clips = Sounds.Select(Clip).ToList();
            audio.BackgroundMusic = AudioClip.Create("Music", 44100 * 60, 1, 44100, false);

            var splash = Obj("CompanySplash");
            splash.AddComponent<CompanySplash>();
            var facebook = Obj("FacebookComm");
            facebook.AddComponent<FacebookComm>().FacebookSprite = Blank("Facebook");

            var roots = Common();
            // Manager, data access and audio go right after the camera, ahead of dialog and
            // loader, so they are activated earlier. In this list, index 2 is no longer the
            // loader.
            roots.InsertRange(1, new[] { manager, data, sound });
            roots.AddRange(new[] { splash, facebook });
            return roots;
        }

        private static List<GameObject> Menu()
        {
            var roots = Common();

            // The leaderboard gets a panel, scroll content and an entry template prefab. The
            // template has number, name and picture children.
            var board = Obj("Leaderboard");
            var ui = board.AddComponent<UILeaderboardManager>();
            ui.RootPanel = Obj("LeaderboardPanel", board);
            ui.ScrollContent = Obj("ScrollContent", ui.RootPanel);
            ui.EntityTemplate = Engine.Prefab("LeaderboardEntry");
            Label("NumberText", ui.EntityTemplate);
            Label("NameText", ui.EntityTemplate);
            Picture("FacebookPic", ui.EntityTemplate);

            var choice = Obj("CharacterSelection");
            choice.AddComponent<CharacterSelectionModalScript>();

            var sides = Obj("SideMenus");
            var canvas = sides.AddComponent<MenuCanvasManager>();
            // Left and right side menus are each an inactive root panel with five buttons. Field
            // names such as LeftButton3 and LeftButton3Text are built as strings and set by name.
            foreach (var side in new[] { "Left", "Right" })
            {
                var panel = Obj(side + "RootPanel", sides, active: false);
                Set(canvas, side + "RootPanel", panel);
                for (int i = 1; i <= 5; i++)
                {
                    var button = Button(side + "Button" + i, panel, "");
                    Set(canvas, side + "Button" + i, button);
                    Set(canvas, side + "Button" + i + "Text", button.GetComponentInChildren<Text>());
                }
            }

            var menu = Obj("Menu");
            var script = menu.AddComponent<MenuScript>();
            script.PlayButton = Button("PlayButton", menu, "Play");
            script.FacebookButton = Button("FacebookButton", menu, "Facebook");
            script.SettingsButton = Button("SettingsButton", menu, "Settings");
            script.TalentsButton = Button("TalentsButton", menu, "Talents");
            script.MarketButton = Button("MarketButton", menu, "Market");
            script.QuestButton = Button("QuestButton", menu, "Quests");
            script.ExitButton = Button("ExitButton", menu, "Exit");
            // The character button is kept in no field. Its click calls the menu's
            // ShowCharacterChoosingDialog directly.
            Button("CharacterButton", menu, "Character").onClick.AddListener(script.ShowCharacterChoosingDialog);
            script.Character = Picture("Character", menu);
            script.JackSoldarix = Blank("JackLebeck");
            script.AliciaSoldarix = Blank("AliciaLebeck");
            script.SigmundVonCynelin = Blank("SigmundVonLaunbjerg");
            var backdrop = Obj("Backdrop", menu);
            backdrop.AddComponent<Canvas>();
            backdrop.AddComponent<BringToBackScript>();

            var start = Obj("StartScreen");
            var screen = start.AddComponent<StartScreenScript>();
            screen.ScoreText = Label("Highscore", start);
            screen.CoinsText = Label("TotalCoins", start);
            screen.MultiplierText = Label("Multiplier", start);
            screen.NewQuestMarker = Obj("NewQuestMarker", start);
            screen.NewTalentMarker = Obj("NewTalentMarker", start);
            screen.BoosterActive = Label("BoosterActive", start, "XP booster active!");
            screen.TalentsIcon = Blank("TalentsIcon");
            screen.MarketIcon = Blank("MarketIcon");
            screen.QuestIcon = Blank("QuestIcon");
            // roots[2] is the common loader's root object, and it is handed to the start screen.
            Set(screen, "_sceneLoader", roots[2]);

            var ribbon = Obj("Ribbon");
            Renderer(ribbon);
            ribbon.AddComponent<RibbonScript>();

            roots.AddRange(new[] { board, choice, sides, menu, start, ribbon });
            return roots;
        }

        /// <summary>
        /// Builds the game-over screen. The experience bar starts empty, and the Okay button calls
        /// OnOkayButtonClick.
        /// </summary>
        private static List<GameObject> GameOver()
        {
            var roots = Common();
            var root = Obj("GameOver");
            var script = root.AddComponent<GameOverScript>();
            script.ExperienceBar = Picture("ExperienceBar", root);
            script.ExperienceBar.fillAmount = 0;
            script.MultiplierText = Label("Multiplier", root);
            script.NotYourBestClip = Clip("NotYourBest");
            script.Highscore = Label("Highscore", root);
            script.ScoreText = Label("Points", root);
            script.CoinText = Label("Coins", root);
            script.BoosterActiveText = Label("BoosterActive", root, "XP booster active!");
            Button("OkayButton", root, "Okay").onClick.AddListener(script.OnOkayButtonClick);
            roots.Add(root);
            return roots;
        }

        /// <summary>
        /// The market screen only has a back button. It asks the common loader to show scene 1, the
        /// menu.
        /// </summary>
        private static List<GameObject> Market()
        {
            var roots = Common();
            var root = Obj("Market");
            var loader = roots[2].GetComponent<SceneLoaderManager>();
            Button("BackButton", root, "Back").onClick.AddListener(() => loader.ShowLoadingScene(1));
            roots.Add(root);
            return roots;
        }

        /// <summary>
        /// Builds the talent screen: three trees of seven slots each, so 21 buttons plus one exit
        /// button.
        /// </summary>
        private static List<GameObject> Talents()
        {
            var roots = Common();
            var root = Obj("Talents");
            var script = root.AddComponent<TalentScreenManager>();
            script.PointsShadow = Label("Points", root);
            var trees = new[] { typeof(MagnetTalent), typeof(DoubleCoinsTalent), typeof(InvinsibleTalent) };
            var slots = new[] { "Tier1Button1", "Tier2Button1", "Tier2Button2", "Tier3Button1", "Tier3Button2", "Tier4Button1", "Tier5Button1" };
            for (int tree = 1; tree <= 3; tree++)
            {
                // Slot names come from each tree's enum in value order. Each enum must have at
                // least seven names, or names[slot] throws.
                var names = Enum.GetNames(trees[tree - 1]);
                for (int slot = 0; slot < slots.Length; slot++)
                {
                    // For example, tree 2, slot 3 gives "Tree2Tier3Button1", plus fields of that
                    // name followed by Image, Title and Text. The button's label is the enum name,
                    // which Host's click command matches.
                    string field = "Tree" + tree + slots[slot];
                    Set(script, field, Button(field, root, names[slot]));
                    Set(script, field + "Image", Blank(names[slot]));
                    Set(script, field + "Title", names[slot]);
                    // For tree 2 the text reads "A DoubleCoinsTalent of tree 2."
                    Set(script, field + "Text", "A " + trees[tree - 1].Name + " of tree " + tree + ".");
                }
            }
            Button("ExitButton", root, "Exit").onClick.AddListener(script.Exit);
            roots.Add(root);
            return roots;
        }

        /// <summary>
        /// Builds the quest screen: title, description and reward labels for three quests. The skip
        /// buttons are named Quest1 to Quest3 and labelled "Skip 1" to "Skip 3".
        /// </summary>
        private static List<GameObject> Quests()
        {
            var roots = Common();
            var root = Obj("Quests");
            var script = root.AddComponent<QuestScreenManager>();
            for (int i = 1; i <= 3; i++)
            {
                Set(script, "Quest" + i + "Title", Label("Quest" + i + "Title", root));
                Set(script, "Quest" + i + "Description", Label("Quest" + i + "Description", root));
                Set(script, "Quest" + i + "Reward", Label("Quest" + i + "Reward", root));
            }
            Button("Quest1", root, "Skip 1").onClick.AddListener(script.Quest1Clicked);
            Button("Quest2", root, "Skip 2").onClick.AddListener(script.Quest2Clicked);
            Button("Quest3", root, "Skip 3").onClick.AddListener(script.Quest3Clicked);
            Button("ExitButton", root, "Exit").onClick.AddListener(script.Exit);
            roots.Add(root);
            return roots;
        }

        /// <summary>
        /// Builds the settings screen with three toggles labelled Sound, Music and Tutorial.
        /// Host.Click flips them by object name or by label.
        /// </summary>
        private static List<GameObject> Settings()
        {
            var roots = Common();
            var root = Obj("Settings");
            var script = root.AddComponent<SettingsScript>();
            script.SoundToggle = Toggle("SoundToggle", root, "Sound");
            script.MusicToggle = Toggle("MusicToggle", root, "Music");
            script.TutorialToggle = Toggle("TutorialToggle", root, "Tutorial");
            Button("ExitButton", root, "Exit").onClick.AddListener(script.Exit);
            roots.Add(root);
            return roots;
        }
    }
}
