/*
 * Keeps the state of a run in one scene-persistent singleton: score, coins, health, stars,
 * multipliers, power-up and talent timers, quests and the world-tilt animation. Awake loads
 * lasting progress from PlayerPrefs, builds the quest list and subscribes to broadcaster events.
 * SetupNewGame then resets per-run values, builds the talent flags and creates shop boosters, and
 * it must run before any power-up or talent lookup. FixedUpdate counts down timers, refreshes the
 * power-up HUD, dims or restores sprites on death and revival, and steps a running tilt. EndGame
 * writes score and coins back to PlayerPrefs, clears run collections and loads the next scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.EnemyScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.GlobalScripts.Broadcasting.Events;
using Assets.Scripts.MenuScripts;
using Assets.Scripts.Model;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Assets.Scripts.GlobalScripts
{
    /// <summary>
    /// Awake enforces a single instance: a second copy destroys its own GameObject, and the
    /// survivor is kept across scene loads.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// SetupNewGame fills this from MaxPlayerHealth, and ChangePlayerHealth clamps it to that
        /// maximum.
        /// </summary>
        public int PlayerHealth = 3;
        /// <summary>
        /// Stars to collect before RemoveStars grants its score bonus; SetupNewGame lowers it to 2
        /// when the STAR_RACE talent is unlocked.
        /// </summary>
        public int StarsNeeded = 3;
        /// <summary>
        /// SetupNewGame raises this to 4 when the MOAR_LIFE talent is unlocked.
        /// </summary>
        public int MaxPlayerHealth = 3;
        /// <summary>
        /// Keys have the form "Tree{i}Tier{j}Talent{k}" and are built by SetTalents. The field
        /// stays null until SetupNewGame runs, so any talent lookup made before then fails.
        /// </summary>
        public Dictionary<string, bool> TalentDictionary;
        private int _playerScore;
        /// <summary>
        /// Upper bound on _multiplier; IncreaseExperience stops gaining levels here.
        /// </summary>
        private const int C_maximumMultiplier = 99;
        private Difficulty _currentDifficulty;
        public GameStates GameState;
        public AudioClip TryAgainClip;
        public Sprite PlusOneHeart;
        public Sprite FireRainIcon;
        public Sprite FlyBabyIcon;
        public Sprite DoubleCoinIcon;
        public Sprite MultiplierIcon;
        public Sprite HeadstartIcon;
        public Sprite ImmunityIcon;
        public Sprite EnemiesToChestsIcon;

        /// <summary>
        /// Stored as given by PopUpFbScores; nothing in this class reads it back.
        /// </summary>
        public IDictionary<string, object> ScoreDictionary;
        /// <summary>
        /// Added to the score factor in IncreasePlayerScore. It is loaded per run from
        /// "BoostedMultiplier" plus the one-time "RewardMultiplier", and each "+5 Multiplier"
        /// booster adds 5 to it.
        /// </summary>
        private int _boostedMultiplier;
        /// <summary>
        /// Seconds left per active power-up. UpdatePowerUps subtracts Time.fixedDeltaTime each
        /// physics step and removes an entry once it drops below zero.
        /// </summary>
        private Dictionary<PowerUp, float> _activePowerUps;
        /// <summary>
        /// Talent timers in seconds. Entries are only added while the matching power-up is active,
        /// and they are cleared when that power-up expires or the run ends.
        /// </summary>
        private Dictionary<DoubleCoinsTalent, float> _activeDoubleCoinTalents;
        private Dictionary<InvinsibleTalent, float> _activeInvinsibleTalents;
        private Dictionary<MagnetTalent, float> _activeMagnetTalents;

        /// <summary>
        /// Environment objects that the tilt animation rotates and moves. TiltGameObjects reads the
        /// y position of the first entry, so at least one object must be registered before a tilt
        /// starts.
        /// </summary>
        private readonly List<GameObject> _gameObjects = new List<GameObject>();
        /// <summary>
        /// Objects registered with the flag set; TiltGameObjects deactivates and unregisters them
        /// when a tilt begins.
        /// </summary>
        private readonly List<GameObject> _objectsToKillWhenTilt = new List<GameObject>();
        public GameObject AmazingText;
        private bool _showingEndGameDialog;
        public int Coins;

        /// <summary>
        /// HUD slots for power-up timers. Null entries are resolved lazily by GameObject name
        /// "PowerUp1", "PowerUp2" and so on, and at most three slots are filled.
        /// </summary>
        public List<Image> PowerUpPlaceHolders;
        public List<Sprite> PossiblePowerUps;

        /// <summary>
        /// Base score gap between "Positive" sounds; IncreasePlayerScore scales it by the current
        /// total multiplier.
        /// </summary>
        public int SoundPerScore = 1000;

        /// <summary>
        /// Abilities grouped by the power-up that granted them. When that power-up runs out, its
        /// whole group is removed.
        /// </summary>
        private Dictionary<PowerUp, List<ActivatableAbility>> _activeActivatableAbilities;

        private bool _gameEnded;
        /// <summary>
        /// Alive state from the previous FixedUpdate, compared against the current one to detect
        /// death and revival.
        /// </summary>
        private bool _playerWasAlive = true;

        /// <summary>
        /// Readiness of the downward tilt; SetAccelerationDownPossible keeps it in step with
        /// broadcaster events.
        /// </summary>
        private bool _possibleToUseAcceleration;
        /// <summary>
        /// Target rotation in degrees for the running tilt; its sign decides which end test
        /// FixedUpdate uses.
        /// </summary>
        private float _tiltTo;
        private bool _tilt;
        /// <summary>
        /// Degrees added per FixedUpdate during a tilt, equal to one twentieth of the target.
        /// </summary>
        private float _tiltPrTime;

        /// <summary>
        /// Fixed x step per FixedUpdate during a tilt.
        /// </summary>
        private float _translationPrTime;
        /// <summary>
        /// Rotation applied so far in the current tilt, compared against _tiltTo to finish.
        /// </summary>
        private float _tiltToNow;

        private UnityStandardAssets._2D.PlatformerCharacter2D _player;
        /// <summary>
        /// Looks up the object tagged "Player" on first use and caches its component. It returns
        /// null while no such object exists. Methods that use _player directly, such as
        /// SetupNewGame and EndGame, depend on this getter having already been read.
        /// </summary>
        public UnityStandardAssets._2D.PlatformerCharacter2D Player
        {
            get
            {
                if (_player == null)
                {
                    GameObject tmpPlayer = GameObject.FindGameObjectWithTag("Player");
                    if (tmpPlayer != null)
                    {
                        _player = tmpPlayer.GetComponent<UnityStandardAssets._2D.PlatformerCharacter2D>();
                    }
                }
                return _player;
            }
        }

        /// <summary>
        /// Score at which the last "Positive" sound played; the next one needs a full scaled
        /// SoundPerScore gap beyond it.
        /// </summary>
        private int _lastSoundAtScore;

        private int _currentSoundIndex;

        /// <summary>
        /// Every quest in a fixed order. Indices into this list are what PlayerPrefs stores under
        /// "ActiveMission1" to "ActiveMission3".
        /// </summary>
        private List<Quest> _availableQuests;
        /// <summary>
        /// The three current missions, held in slot order 0 to 2. Slot positions map to the
        /// "Quest{slot}Complete" keys.
        /// </summary>
        private List<Quest> _activeMissions;

        public Sprite DoubleCoins;
        public Sprite Invinsible;
        public Sprite Magnet;

        /// <summary>
        /// Written by GoToOtherLevel and read later by LoadNextLevel through Invoke.
        /// </summary>
        private int _nextSceneIndex;
        /// <summary>
        /// Stars collected toward the StarsNeeded bonus; reset by RemoveStars and EndGame.
        /// </summary>
        private int _stars;
        private int _multiplier;
        /// <summary>
        /// Extra score factor of 10 while the TEN_MULTIPLIER magnet talent is active, otherwise 0.
        /// UpdatePowerUps recomputes it every step.
        /// </summary>
        private int _tmpMultiplier;
        private int _experience;
        /// <summary>
        /// Experience cost of the next multiplier level, recomputed after each level gained.
        /// </summary>
        private int _experienceToNextMultiplier;
        /// <summary>
        /// Base cost per multiplier level in CalculateExperienceToNextMultiplier, and also the
        /// lower bound of its clamp.
        /// </summary>
        public int ExperienceToFirstMultiplierGain = 300;

        /// <summary>
        /// Upper bound of the clamp on the cost of one level.
        /// </summary>
        public int MaximumExperienceToGainAMultiplier = 50000;
        private bool _magnetPlus5;
        /// <summary>
        /// Talent points, mirrored in PlayerPrefs under "Talents".
        /// </summary>
        public int Talents;
        /// <summary>
        /// Set by the shop "Double Coins" booster; while true, CoinCollected counts each coin
        /// twice.
        /// </summary>
        private bool _doubleCoins;

        /// <summary>
        /// Shop boosters built in SetupNewGame. It stays null until the first non-tutorial run.
        /// </summary>
        private List<ActivatableAbility> _shopAbilityBoosters;
        /// <summary>
        /// Limits the rewarded-video continue to one per run; it is set when a video finishes and
        /// cleared by SetupNewGame.
        /// </summary>
        private bool _adShownThisRun;

        private bool _possibleToUseUpAcceleration;
        private float _yTranslationPrTime;

        private static GameManager _instance = null;
        public Difficulty CurrentDifficulty
        {
            get { return _currentDifficulty; }
            set { _currentDifficulty = value; }
        }

        public Characters CurrentCharacter { get; internal set; }

        public float SpeedPercentage { get; internal set; }

        /// <summary>
        /// Falls back to a scene search when read before Awake has stored the instance.
        /// </summary>
        public static GameManager Instance
        {
            get { return _instance ?? (_instance = FindObjectOfType<GameManager>()); }
        }

        /// <summary>
        /// Flattens every group into a new list on each call, so callers can't change the stored
        /// groups through it.
        /// </summary>
        internal IEnumerable<ActivatableAbility> GetActivatableAbilities()
        {
            List<ActivatableAbility> returnVal = new List<ActivatableAbility>();
            foreach (PowerUp key in _activeActivatableAbilities.Keys)
            {
                returnVal.AddRange(_activeActivatableAbilities[key]);
            }
            return returnVal;
        }

        /// <summary>
        /// Broadcasts the ready or not-ready event first, then stores the flag.
        /// </summary>
        internal void SetAccelerationUpPossible(bool v)
        {
            if (v) Broadcaster.Instance.TiltUpAreNowReady();
            else Broadcaster.Instance.TiltUpAreNotReadyAnymore();
            _possibleToUseUpAcceleration = v;
        }

        /// <summary>
        /// The filter is lazy, so charges are checked when the result is enumerated, not when this
        /// method is called.
        /// </summary>
        internal IEnumerable<ActivatableAbility> GetShopAbilityBoosters()
        {
            return _shopAbilityBoosters != null
                ? _shopAbilityBoosters.Where(e => e.Charges > 0)
                : new List<ActivatableAbility>();
        }

        internal void DoubleTheCoins()
        {
            Coins *= 2;
        }



        /// <summary>
        /// Starts or refreshes a talent timer for an active power-up and does nothing if that
        /// power-up isn't active. The powerup argument is unboxed to int and then cast to the
        /// talent enum, so it must box an int-based value. A negative v means the talent lasts as
        /// long as the power-up has left: for example, Magnet with 4.2 s remaining and v = -1 gives
        /// the talent 4.2 s.
        /// </summary>
        internal void SetPowerUpBonusThroughTalent(object powerup, PowerUp power, int v)
        {
            // The conversion to float lets the negative branch take over the fractional time still
            // left on the power-up.
            float newTime = v;
            if (newTime < 0)
            {
                newTime = _activePowerUps[power];
            }

            switch (power)
            {
                case PowerUp.DoubleCoins:
                    if (_activePowerUps.ContainsKey(PowerUp.DoubleCoins))
                    {
                        DoubleCoinsTalent dct = (DoubleCoinsTalent)(int)powerup;
                        if (_activeDoubleCoinTalents.ContainsKey(dct))
                        {
                            _activeDoubleCoinTalents[dct] = newTime;
                        }
                        else
                        {
                            _activeDoubleCoinTalents.Add(dct, newTime);
                        }

                    }
                    break;
                case PowerUp.Invinsible:

                    if (_activePowerUps.ContainsKey(PowerUp.Invinsible))
                    {
                        InvinsibleTalent it = (InvinsibleTalent)(int)powerup;
                        if (_activeInvinsibleTalents.ContainsKey(it))
                        {
                            // With this talent flag set, a repeated invincible talent adds its
                            // time to what is left instead of replacing it.
                            if (TalentDictionary["Tree3Tier2Talent2"])
                                _activeInvinsibleTalents[it] += newTime;
                            else
                                _activeInvinsibleTalents[it] = newTime;
                        }
                        else
                        {
                            _activeInvinsibleTalents.Add(it, newTime);
                        }

                    }
                    break;
                case PowerUp.Magnet:

                    if (_activePowerUps.ContainsKey(PowerUp.Magnet))
                    {
                        MagnetTalent mt = (MagnetTalent)(int)powerup;
                        if (_activeMagnetTalents.ContainsKey(mt))
                        {
                            _activeMagnetTalents[mt] = newTime;
                        }
                        else
                        {
                            _activeMagnetTalents.Add(mt, newTime);
                        }

                    }
                    break;
                default:
                    break;
            }
        }

        private void Awake()
        {

            // The first instance to wake claims the singleton; any later one is destroyed before
            // it can subscribe to events or load state.
            if (_instance == null)
            {
                _instance = this;
            }

            if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }

            GameState = GameStates.InMenu;
            // The quests must exist before SetActiveMissions, because the saved mission indices
            // point into this list.
            CreateAvailableQuests();
            SetActiveMissions();

            DontDestroyOnLoad(gameObject);
            Broadcaster.Instance.EnemyDiedEventHandler += EnemyDiedEventHandler;
            Broadcaster.Instance.MissionCompletedEventHandler += Instance_MissionCompletedEventHandler;
            _activePowerUps = new Dictionary<PowerUp, float>();


            // Defaults for a first launch: multiplier 1, 0 XP and 0 talent points.
            _multiplier = PlayerPrefs.GetInt("Multiplier", 1);
            _experience = PlayerPrefs.GetInt("XP", 0);
            Talents = PlayerPrefs.GetInt("Talents", 0);
            // This uses _multiplier, so it has to come after the multiplier is loaded.
            _experienceToNextMultiplier = CalculateExperienceToNextMultiplier();

            _activeActivatableAbilities = new Dictionary<PowerUp, List<ActivatableAbility>>();



            _activeDoubleCoinTalents = new Dictionary<DoubleCoinsTalent, float>();
            _activeInvinsibleTalents = new Dictionary<InvinsibleTalent, float>();
            _activeMagnetTalents = new Dictionary<MagnetTalent, float>();
        }

        /// <summary>
        /// Spawns the AmazingText prefab 10 units right of and 3 units above the main camera, then
        /// saves the completion under the mission's slot index in the active list.
        /// </summary>
        private void Instance_MissionCompletedEventHandler(object sender, MissionEvent e)
        {
            GameObject gameObject = GameObject.Find("Main Camera");

            Instantiate(
            AmazingText,
            new Vector3(
                gameObject.transform.position.x + 10,
                gameObject.transform.position.y + 3,
                0),
                Quaternion.identity);

            int index = _activeMissions.FindIndex(c => c == e.Mission);
            PlayerPrefs.SetInt("Quest" + index + "Complete", 1);
        }

        /// <summary>
        /// The slots default to quests 0, 1 and 2. Completion is read per slot rather than per
        /// quest, which is why CreateNewMissionSet clears all three slot keys when it picks new
        /// quests.
        /// </summary>
        private void SetActiveMissions()
        {
            int mission1 = PlayerPrefs.GetInt("ActiveMission1", 0);
            int mission2 = PlayerPrefs.GetInt("ActiveMission2", 1);
            int mission3 = PlayerPrefs.GetInt("ActiveMission3", 2);

            bool mission1Completed = PlayerPrefs.GetInt("Quest0Complete", 0) != 0;
            bool mission2Completed = PlayerPrefs.GetInt("Quest1Complete", 0) != 0;
            bool mission3Completed = PlayerPrefs.GetInt("Quest2Complete", 0) != 0;

            Quest m1 = _availableQuests[mission1];
            Quest m2 = _availableQuests[mission2];
            Quest m3 = _availableQuests[mission3];
            m1.QuestCompleted = mission1Completed;
            m2.QuestCompleted = mission2Completed;
            m3.QuestCompleted = mission3Completed;
            m1.IsActive = true;
            m2.IsActive = true;
            m3.IsActive = true;

            _activeMissions = new List<Quest>();
            _activeMissions.Add(m1);
            _activeMissions.Add(m2);
            _activeMissions.Add(m3);
        }

        /// <summary>
        /// The order of the Add calls, not the variable names, fixes each quest's index. Because
        /// saved mission indices refer to these positions, reordering or inserting quests changes
        /// which quests a saved game resumes with.
        /// </summary>
        private void CreateAvailableQuests()
        {
            _availableQuests = new List<Quest>();
            Quest q1 = new Quest(
                QuestType.COIN_COLLECTED,
                200,
                RewardTypes.COINS,
                100,
                "Money, Money..",
                "Collect [AMOUNT] of coins during a single run!",
                "[AMOUNT] Coins"
                );

            Quest q2 = new Quest(
                QuestType.JUMP,
                15,
                RewardTypes.COINS,
                300,
                "Jumpstyle",
                "Jump [AMOUNT] times during a single run!",
                "[AMOUNT] Coins"
                );

            Quest q4 = new Quest(
                QuestType.DOUBLE_JUMP,
                10,
                RewardTypes.MULTIPLIER,
                2,
                "Parkour athlete",
                "Double jump [AMOUNT] times during a single run!",
                "[AMOUNT] multiplier in the next run"
                );

            Quest q5 = new Quest(
                QuestType.DOOR_SYSTEM_OPENED,
                2,
                RewardTypes.COINS,
                100,
                "Knock-Knock..",
                "Open [AMOUNT] doors by clicking their toggle-buttons in a single run!",
                "[AMOUNT] coins"
                );

            Quest q6 = new Quest(
                QuestType.SECRET_DOOR_ENTERED,
                2,
                RewardTypes.MULTIPLIER,
                8,
                "Treasure Tracker",
                "Enter [AMOUNT] of secret doors to the treasure rooms in a single run!",
                "[AMOUNT] multiplier in the next run"
                );

            Quest q7 = new Quest(
                QuestType.SLIDE,
                15,
                RewardTypes.COINS,
                250,
                "Extreme Slider",
                "Slide [AMOUNT] times durin a single run!",
                "[AMOUNT] coins"
                );


            Quest q8 = new Quest(
                QuestType.STAR_COLLECTED,
                3,
                RewardTypes.COINS,
                300,
                "MVP",
                "Collect [AMOUNT] stars during a single run!",
                "[AMOUNT] coins"
                ); 
            
            Quest q9 = new Quest(
                QuestType.POWERUP_COLLECTED,
                8,
                RewardTypes.MULTIPLIER,
                4,
                "More Power!",
                "Collect [AMOUNT] powerups during a single run!",
                "[AMOUNT] multiplier in the next run"
                );

            Quest q10 = new Quest(
                QuestType.INVINSIBLE_COLLECTED,
                2,
                RewardTypes.MULTIPLIER,
                5,
                "Stay safe!",
                "Collect [AMOUNT] invinsible powerups during a single run!",
                "[AMOUNT] multiplier in the next run"
                );

            Quest q11 = new Quest(
                QuestType.MAGNET_COLLECTED,
                2,
                RewardTypes.MULTIPLIER,
                5,
                "Magnetic Energy",
                "Collect [AMOUNT] magnet powerups during a single run!",
                "[AMOUNT] multiplier in the next run"
                );

            Quest q12 = new Quest(
                QuestType.DOUBLE_COINS_COLLECTED,
                1,
                RewardTypes.COINS,
                100,
                "Coin Hordor",
                "Collect [AMOUNT] double-coin powerups during a single run!",
                "[AMOUNT] coins"
                );

            Quest q13 = new Quest(
                QuestType.FLY,
                10,
                RewardTypes.COINS,
                300,
                "Is it a plane?",
                "Fly [AMOUNT] during a single run!\nHint: You need to have the \"Fly Baby\" talent to do this",
                "[AMOUNT] coins"
                );



            Quest q3 = new Quest(
                QuestType.ENEMY_KILLED,
                4,
                RewardTypes.COINS,
                500,
                "Thrill of Kill",
                "Kill [AMOUNT] enemies during a single run!",
                "[AMOUNT] coins"
                );

            Quest q14 = new Quest(
                QuestType.KILLABLE_TERRAIN_DESTROYED,
                3,
                RewardTypes.COINS,
                100,
                "Juggernaut",
                "Destroy [AMOUNT] pieces of terrain during a single run!",
                "[AMOUNT] coins"
                );


            Quest q15 = new Quest(
                QuestType.TILTED,
                4,
                RewardTypes.COINS,
                500,
                "World upside down",
                "Turn the environment upside down [AMOUNT] times during a single run!",
                "[AMOUNT] coins"
                );


            Quest q16 = new Quest(
                QuestType.TILTED,
                4,
                RewardTypes.COINS,
                500,
                "World upside down",
                "Turn the environment upside down [AMOUNT] times during a single run!",
                "[AMOUNT] coins"
                );


            // Resulting positions: q1 is 0, q2 is 1, q4 is 2, then q5 to q13 take 3 to 11, q16 is
            // 12, q3 is 13, q14 is 14 and q15 is 15, for 16 entries.
            _availableQuests.Add(q1);
            _availableQuests.Add(q2);
            _availableQuests.Add(q4);
            _availableQuests.Add(q5);
            _availableQuests.Add(q6);
            _availableQuests.Add(q7);
            _availableQuests.Add(q8);
            _availableQuests.Add(q9);
            _availableQuests.Add(q10);
            _availableQuests.Add(q11);
            _availableQuests.Add(q12);
            _availableQuests.Add(q13);
            _availableQuests.Add(q16);


            _availableQuests.Add(q3);
            _availableQuests.Add(q14);
            _availableQuests.Add(q15);
        }

        /// <summary>
        /// Chooses three different quests by picking a random index, removing that quest from a
        /// copy with Except, and repeating on the smaller copy. The first index can be saved
        /// directly because it was taken from the full list.
        /// </summary>
        internal void CreateNewMissionSet()
        {
            int firstIndex = Random.Range(0, _availableQuests.Count);
            Quest mission1 = _availableQuests[firstIndex];
            List<Quest> list = _availableQuests.Except(new List<Quest> { mission1 }).ToList();
            int secondIndex = Random.Range(0, list.Count);
            Quest mission2 = list[secondIndex];
            list = list.Except(new List<Quest> { mission2 }).ToList();
            int thirdIndex = Random.Range(0, list.Count);
            Quest mission3 = list[thirdIndex];
            // The old missions are marked inactive before the list is cleared, so they don't stay
            // flagged after they are replaced.
            foreach (Quest q in _activeMissions)
            {
                q.IsActive = false;
            }
            _activeMissions.Clear();
            // Positions in the reduced copies don't match _availableQuests, so the indices are
            // looked up again by the quest itself.
            secondIndex = _availableQuests.IndexOf(mission2);
            thirdIndex = _availableQuests.IndexOf(mission3);
            PlayerPrefs.SetInt("ActiveMission1", firstIndex);
            PlayerPrefs.SetInt("ActiveMission2", secondIndex);
            PlayerPrefs.SetInt("ActiveMission3", thirdIndex);
            mission1.QuestCompleted = false;
            mission2.QuestCompleted = false;
            mission3.QuestCompleted = false;
            mission1.IsActive = true;
            mission2.IsActive = true;
            mission3.IsActive = true;
            _activeMissions.Add(mission1);
            _activeMissions.Add(mission2);
            _activeMissions.Add(mission3);


            // The completion keys belong to the slots, not to the quests, so all three are cleared
            // for the new set.
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetInt("Quest" + i + "Complete", 0);
            }
        }

        internal List<Quest> GetActiveQuests()
        {
            return _activeMissions;
        }

        internal int GetBoostedMultiplier()
        {
            return _boostedMultiplier;
        }

        /// <summary>
        /// Awards 100 base points per enemy death, scaled by the multipliers in
        /// IncreasePlayerScore.
        /// </summary>
        private void EnemyDiedEventHandler(object sender, EnemyDiedEvent e)
        {
            IncreasePlayerScore(100);
        }

        /// <summary>
        /// Resets per-run state and leaves GameState at InGame or InTutorial. Tutorial runs skip
        /// loading multipliers and shop boosters, so _shopAbilityBoosters keeps whatever the last
        /// normal run built.
        /// </summary>
        public void SetupNewGame(bool tutorial = false)
        {
            _doubleCoins = false;
            _adShownThisRun = false;
            _playerScore = 0;
            _lastSoundAtScore = 0;
            _gameEnded = false;
            SpeedPercentage = 0.6f;
            CurrentDifficulty = Difficulty.EASY;
            Coins = 0;
            // Uses the cached field rather than the Player property, so no scene search is made
            // here.
            if (_player != null)
            {
                _player.MenuCharacter = false;
                _player.AfterStop();
            }
            // Fresh dictionaries drop any power-ups and abilities left from the last run. The
            // talent timer dictionaries are cleared by EndGame instead.
            _activePowerUps = new Dictionary<PowerUp, float>();
            _activeActivatableAbilities = new Dictionary<PowerUp, List<ActivatableAbility>>();

            if (!tutorial)
            {
                GameState = GameStates.InGame;
            }
            else
            {
                GameState = GameStates.InTutorial;
            }

            // Talent flags must be rebuilt before the lookups below and before any power-up pickup
            // reads them.
            SetTalents();

            if (TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.STAR_RACE)])
            {
                StarsNeeded = 2;
            }
            if (TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.MOAR_LIFE)])
            {
                MaxPlayerHealth = 4;
            }
            PlayerHealth = MaxPlayerHealth;
            if (!tutorial)
            {

                // The boosted multiplier is the saved value plus a one-time quest reward, which is
                // consumed here. For example, 0 saved and 8 rewarded gives 8 for this run, and
                // "RewardMultiplier" goes back to 0.
                _boostedMultiplier = PlayerPrefs.GetInt("BoostedMultiplier", 0);


                _multiplier = PlayerPrefs.GetInt("Multiplier", 1);

                _boostedMultiplier += PlayerPrefs.GetInt("RewardMultiplier", 0);
                PlayerPrefs.SetInt("RewardMultiplier", 0);


                int shopMultiplier = PlayerPrefs.GetInt("ShopItemMultiplier", 0);
                int shopHeadstarter = PlayerPrefs.GetInt("ShopItemHeadstarter", 0);
                int shopDoubleCoins = PlayerPrefs.GetInt("ShopItemDoubleCoins", 0);

                _shopAbilityBoosters = new List<ActivatableAbility>();

                if (shopMultiplier > 0)
                {
                    // Each block declares its own ability local, and the delegate captures that
                    // local, so every booster decrements only its own charges. A use removes one
                    // in-run charge and one unit from the saved stock.
                    ActivatableAbility ability = new ActivatableAbility();
                    ability.Text = "+5 Multiplier";
                    ability.ImageIcon = MultiplierIcon;
                    ability.Action = delegate
                    {
                        ability.Charges--;
                        PlayerPrefs.SetInt("ShopItemMultiplier", PlayerPrefs.GetInt("ShopItemMultiplier") - 1);

                        _boostedMultiplier += 5;
                    };

                    // At most two charges are offered per run: a stock of 5 gives 2 charges, and
                    // using one leaves 4 saved.
                    ability.Charges = shopMultiplier > 2 ? 2 : shopMultiplier;
                    _shopAbilityBoosters.Add(ability);

                }

                if (shopHeadstarter > 0)
                {
                    ActivatableAbility ability = new ActivatableAbility();
                    ability.Text = "Headstarter";
                    ability.ImageIcon = HeadstartIcon;
                    ability.Action = delegate
                    {
                        ability.Charges--;
                        PlayerPrefs.SetInt("ShopItemHeadstarter", PlayerPrefs.GetInt("ShopItemHeadstarter") - 1);

                        Player.HeadStart(3, 40);
                    };

                    // Same cap as the multiplier booster: at most two charges per run.
                    ability.Charges = shopHeadstarter > 2 ? 2 : shopHeadstarter;
                    _shopAbilityBoosters.Add(ability);

                }

                if (shopDoubleCoins > 0)
                {
                    ActivatableAbility ability = new ActivatableAbility();
                    ability.Text = "Double Coins";
                    ability.ImageIcon = DoubleCoinIcon;
                    ability.Action = delegate
                    {
                        ability.Charges--;
                        PlayerPrefs.SetInt("ShopItemDoubleCoins", PlayerPrefs.GetInt("ShopItemDoubleCoins") - 1);

                        _doubleCoins = true;
                    };

                    // Only one charge is offered whatever the stock, since a second use would only
                    // set the same flag again.
                    ability.Charges = 1;
                    _shopAbilityBoosters.Add(ability);
                }
            }

            AudioManager.Instance.Play("Start");
        }

        /// <summary>
        /// Reads three trees with tiers 1 to 5. Tiers 2 and 3 have two talents each and the others
        /// have one, which gives 21 keys. Only a stored value of exactly 1 counts as unlocked.
        /// </summary>
        private void SetTalents()
        {
            TalentDictionary = new Dictionary<string, bool>();
            for (int i = 1; i < 4; i++)
            {
                for (int j = 1; j < 6; j++)
                {

                    if (j == 2 || j == 3)
                    {
                        int b = PlayerPrefs.GetInt("Tree" + i + "Tier" + j + "Talent" + 1, 0);
                        TalentDictionary.Add("Tree" + i + "Tier" + j + "Talent" + 1, b == 1);

                        int d = PlayerPrefs.GetInt("Tree" + i + "Tier" + j + "Talent" + 2, 0);
                        TalentDictionary.Add("Tree" + i + "Tier" + j + "Talent" + 2, d == 1);
                    }
                    else
                    {
                        int t = PlayerPrefs.GetInt("Tree" + i + "Tier" + j + "Talent" + 1, 0);
                        TalentDictionary.Add("Tree" + i + "Tier" + j + "Talent" + 1, t == 1);
                    }
                }
            }
        }

        /// <summary>
        /// The added points are amount times the sum of the three multipliers. For example, amount
        /// 100 with multiplier 3, temporary 10 and boosted 5 gives a factor of 18 and adds 1800.
        /// The next sound then needs 1000 × 18 = 18000 more points.
        /// </summary>
        public void IncreasePlayerScore(int amount)
        {
            _playerScore += amount*(_multiplier + _tmpMultiplier +_boostedMultiplier);

            if (_playerScore > _lastSoundAtScore + SoundPerScore * (_multiplier + _tmpMultiplier + _boostedMultiplier))
            {
                // The threshold moves to the current score, not to the old threshold plus the gap,
                // so any overshoot is dropped.
                _lastSoundAtScore = _playerScore;
                AudioManager.Instance.Play("Positive");
                GameObject go = GameObject.Find("Main Camera");

                Instantiate(
                    AmazingText,
                    new Vector3(
                        go.transform.position.x + 10,
                        go.transform.position.y + 3,
                        0),
                        Quaternion.identity);

            }
        }


        internal void PopUpFbScores(IDictionary<string, object> resultDictionary)
        {
            ScoreDictionary = resultDictionary;
        }

        /// <summary>
        /// Ignored while the player is dead, and clamped at MaxPlayerHealth. Reaching zero ends the
        /// game, and a video continue is only offered in build scene 2. A loss that doesn't end the
        /// game plays the die animation.
        /// </summary>
        public void ChangePlayerHealth(int amount)
        {
            if (!Player.IsAlive)
            {
                return;
            }
            PlayerHealth += amount;

            if (PlayerHealth > MaxPlayerHealth)
            {
                PlayerHealth = MaxPlayerHealth;
            }

            if (PlayerHealth <= 0)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene()
                    .buildIndex == 2)
                {
                    EndGame(true);
                }
                else
                {
                    EndGame(false);
                }

                return;

            }

            if (amount < 0)
            {
                Player.PlayDieAnimation();
            }
        }
        /// <summary>
        /// Saves score and coins for the next scene to read, clears per-run collections and the
        /// star count, resets quests and pooled objects, and loads build scene 3. It uses the
        /// cached _player field directly.
        /// </summary>
        public void EndGame()
        {
            GameState = GameStates.InMenu;

            _gameEnded = true;

            PlayerPrefs.SetInt("Score", _playerScore);
            PlayerPrefs.SetInt("Coins", Coins);
            _activeDoubleCoinTalents.Clear();
            _activeInvinsibleTalents.Clear();
            _activeMagnetTalents.Clear();
            _objectsToKillWhenTilt.Clear();
            _gameObjects.Clear();
            _stars = 0;
            _player.AfterStop();
            AudioManager.Instance.Play("GameOver");
            // Completed missions are skipped here; the loop below then resets every available
            // quest, which includes the active ones, since they are taken from that list.
            foreach (
                Quest q in _activeMissions.Where(c => !c.QuestCompleted)
                )
            {
                q.Reset();
            }
            foreach (Quest q in _availableQuests)
            {
                q.Reset();
            }

            ObjectPoolingScript.Instance.ResetAll();
            SceneLoaderManager.Instance.ShowLoadingScene(3);

        }

        /// <summary>
        /// Offers a rewarded video while fewer than 4 have been watched, as counted in
        /// "NumberOfVideos", and none was watched this run. The dialog shows the remaining count:
        /// for example, 1 watched shows "3 videos left". Otherwise, or when allowVideo is false,
        /// the game ends at once.
        /// </summary>
        public void EndGame(bool allowVideo)
        {
            if (!allowVideo)
            {
                EndGame();
                return;
            }

            // The player is paused while the dialog is open; the video callback or EndGame decides
            // what happens next.
            _player.Stop();


            int numberOfVideos = PlayerPrefs.GetInt("NumberOfVideos", 0);

            if (numberOfVideos < 4 && !_adShownThisRun)
            {
                _showingEndGameDialog = true;
                ModalManager.Instance.ShowDialog("Extra Life!", "You can watch a video to gain an extra life and continue your run! You have " + (4 - numberOfVideos) + " videos left today!",
                    "Game Over", delegate
                    {
                        _showingEndGameDialog = false;
                        EndGame();
                    }, "Watch Video", delegate
                    {
                        // If no ad is ready, the run ends right away instead of waiting.
                        if (Advertisement.IsReady())
                        {


                            Advertisement.Show(string.Empty, new ShowOptions { resultCallback = AdvertisementVideoCallback });

                        }
                        else
                        {
                            EndGame();
                        }

                        _showingEndGameDialog = false;
                    }, null, null, PlusOneHeart, 2);
            }
            else
            {
                EndGame();
            }
        }


        /// <summary>
        /// Only a finished video grants the continue. It counts the video, marks the run so no
        /// second offer is made, resumes the player and adds one health through ChangePlayerHealth.
        /// A skipped or failed video shows a dialog that ends the game when dismissed.
        /// </summary>
        private void AdvertisementVideoCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    _adShownThisRun = true;
                    var numberOfVideos = PlayerPrefs.GetInt("NumberOfVideos", 0);
                    // The pre-increment means the new count is the one saved.
                    PlayerPrefs.SetInt("NumberOfVideos", ++numberOfVideos);

                    // AfterStop runs before the health change because ChangePlayerHealth ignores
                    // calls while the player isn't alive.
                    Player.AfterStop();
                    ChangePlayerHealth(1);
                    Player.PlayDieAnimation();
                    _showingEndGameDialog = false;

                    break;
                case ShowResult.Skipped:
                    ModalManager.Instance.ShowDialog("Skipped",
                        "You skipped the advertisment video - you are not granted your reward", "Continue", delegate { EndGame(); });
                    break;
                case ShowResult.Failed:
                    ModalManager.Instance.ShowDialog("Error",
                        "Something went wrong in the advertisment view - you are not granted your reward",
                        "Continue", delegate { EndGame(); }
                        );
                    break;
                default:
                    break;
            }
        }

        public int GetMultiplier()
        {
            return _multiplier;
        }

        public int GetTemporaryMultiplier()
        {
            return _tmpMultiplier;
        }

        /// <summary>
        /// Each coin fires the COIN_COLLECTED objective once per coin counted, so quest progress
        /// matches the doubled total when the shop booster is active.
        /// </summary>
        public void CoinCollected()
        {

            Broadcaster.Instance.QuestObjectiveTriggered(QuestType.COIN_COLLECTED);
            Coins++;
            if (_doubleCoins)
            {
                Broadcaster.Instance.QuestObjectiveTriggered(QuestType.COIN_COLLECTED);
                Coins++;
            }
        }

        public int GetScore()
        {
            return _playerScore;
        }

        /// <summary>
        /// Starts a tilt that takes 20 FixedUpdate steps. Each step rotates by a twentieth of f,
        /// moves x by -0.2 and moves y toward 0 by a twentieth of the first registered object's
        /// height. For example, f = 180 gives 9 degrees per step. Only one readiness flag is
        /// cleared: down if it was ready, otherwise up.
        /// </summary>
        public void TiltGameObjects(float f)
        {
            _tilt = true;
            _tiltTo = f;
            _tiltPrTime = _tiltTo / 20;
            _translationPrTime = -.2f;

            // Reads the first registered object, so the list must not be empty when a tilt starts.
            _yTranslationPrTime = -(_gameObjects[0].transform.position.y / 20);
            _tiltToNow = 0;

            // Null entries are skipped here, but the list is cleared either way.
            foreach (GameObject go in _objectsToKillWhenTilt)
            {

                if (go != null)
                {
                    UnregisterObject(go);
                    go.SetActive(false);
                }
            }
            _objectsToKillWhenTilt.Clear();

            if (GetAccelerationDownPossible())
            {
                SetAccelerationDownPossible(false);
            }
            else
            {
                SetAccelerationUpPossible(false);
            }


            Broadcaster.Instance.QuestObjectiveTriggered(QuestType.TILTED);
            

        }


        public int GetStars()
        {
            return _stars;
        }

        /// <summary>
        /// Runs only outside the menu. It ticks power-ups, toggles sprite dimming on the step where
        /// the player's alive state changes, and steps any running tilt.
        /// </summary>
        private void FixedUpdate()
        {
            if (GameState == GameStates.InMenu)
            {
                return;
            }

            UpdatePowerUps();

            if (Player != null)
            {
                if (_playerWasAlive && !Player.IsAlive)
                {
                    // Every GameObject with a SpriteRenderer is dimmed except those whose names
                    // contain the listed substrings, so the bubble, hearts, stars and tilt
                    // controls stay readable.
                    Object[] objects = FindObjectsOfType(typeof(GameObject));
                    foreach (Object go in objects)
                    {
                        if (!go.name.Contains("InvinsibleBubbleOnBoy") && !go.name.Contains("Heart") &&
                            !go.name.Contains("Star") && !go.name.Contains("Tilt"))
                        {

                            SpriteRenderer sr = ((GameObject)go).GetComponent<SpriteRenderer>();
                            if (sr != null)
                            {
                                sr.color = new Color(.1f, .1f, .1f, .5f);
                            }
                        }
                    }
                }
                else if (!_playerWasAlive && Player.IsAlive)
                {
                    // On revival the same set of objects is restored to full white and alpha.
                    Object[] objects = FindObjectsOfType(typeof(GameObject));
                    foreach (Object go in objects)
                    {
                        if (!go.name.Contains("InvinsibleBubbleOnBoy") && !go.name.Contains("Heart") &&
                            !go.name.Contains("Star") && !go.name.Contains("Tilt"))
                        {
                            SpriteRenderer sr = ((GameObject)go).GetComponent<SpriteRenderer>();
                            if (sr != null)
                            {
                                sr.color = new Color(1, 1, 1, 1);
                            }
                        }
                    }
                }
            }

            if (_tilt)
            {
                // The end test depends on the sign of the target. For f = 180, after 20 steps of 9
                // degrees the total reaches 180 and the tilt finishes. The final step is still
                // applied by the loop below.
                _tiltToNow += _tiltPrTime;

                List<GameObject> toPurge = new List<GameObject>();

                if ((_tiltTo > 0 && _tiltTo <= _tiltToNow) || (_tiltTo < 0 && _tiltTo >= _tiltToNow))
                {
                    _tilt = false;
                    // When the tilt finishes, every object is queued for unregistering, loses its
                    // Tilted mark and has its stoppable children restarted.
                    foreach (GameObject go in _gameObjects)
                    {
                        toPurge.Add(go);
                        if (go == null)
                            continue;
                        EnvironmentScript eScript = go.GetComponent<EnvironmentScript>();
                        if (eScript != null)
                        {
                            eScript.Tilted = false;
                        }

                        var objectsToContinue = go.GetComponentsInChildren<IStoppableEnvironment>();
                        foreach (IStoppableEnvironment e in objectsToContinue)
                        {
                            e.StartAgain();
                        }
                    }
                }

                foreach (GameObject go in _gameObjects)
                {
                    if (go == null)
                    {
                        toPurge.Add(go);
                    }
                    else
                    {
                        GameObject gameObject = null;

                        // If more than one child name matches, the last match is used.
                        foreach (Transform ch in go.transform)
                        {

                            if (ch.name.Contains("GroundSpawnPoint"))
                            {

                                gameObject = ch.gameObject;

                            }
                        }


                        if (gameObject != null)
                        {
                            // The spawn point is detached while its parent rotates and moves so it
                            // keeps its position, then it is reattached.
                            gameObject.transform.parent = null;
                        }



                        go.transform.Rotate(Vector3.forward * _tiltPrTime);
                        // Translate uses the object's own axes by default, so after rotation the
                        // step follows the rotated frame.
                        go.transform.Translate(_translationPrTime, _yTranslationPrTime, 0);

                        // y is clamped at 0 in the direction of travel so rounding can't carry
                        // objects past it. The same assignment also sets z to 0.
                        if (_yTranslationPrTime < 0)
                        {
                            if (go.transform.position.y < 0)
                            {
                                go.transform.position = new Vector3(go.transform.position.x, 0, 0);
                            }
                        }

                        if (_yTranslationPrTime > 0)
                        {
                            if (go.transform.position.y > 0)
                            {
                                go.transform.position = new Vector3(go.transform.position.x, 0, 0);
                            }
                        }



                        if (gameObject != null)
                        {
                            gameObject.transform.parent = go.transform;
                        }

                    }
                }

                // Removal happens after the loop because the list can't change while it is being
                // enumerated. Destroyed objects are dropped every step, and all objects are
                // dropped once the tilt ends.
                foreach (GameObject go in toPurge)
                {
                    UnregisterObject(go);
                }
            }

            if (Player != null)
            {
                // Saved last so that the next step compares against this step's state.
                _playerWasAlive = Player.IsAlive;
            }
        }

        /// <summary>
        /// Refreshes the temporary multiplier, drops abilities with no charges, counts down
        /// power-up timers and their talent timers, then redraws the HUD slots and the
        /// invincibility bubble.
        /// </summary>
        private void UpdatePowerUps()
        {
            if (GameState == GameStates.InMenu)
            {
                return;
            }
            if (GetActiveMagnetTalents().Contains(MagnetTalent.TEN_MULTIPLIER))
            {
                _tmpMultiplier = 10;
            }
            else
            {
                _tmpMultiplier = 0;
            }
            foreach (PowerUp key in _activeActivatableAbilities.Keys)
            {
                List<object> toRemove = new List<object>();
                foreach (ActivatableAbility ability in _activeActivatableAbilities[key])
                {
                    if (ability.Charges < 1)
                    {
                        toRemove.Add(ability);
                    }
                }

                // Spent abilities are removed after the inner loop so the list isn't changed while
                // it is being enumerated.
                _activeActivatableAbilities[key].RemoveAll(e => toRemove.Contains(e));
            }



            // Keys are copied because entries are changed or removed inside the loop.
            List<PowerUp> keys = _activePowerUps.Keys.ToList();
            foreach (PowerUp key in keys)
            {
                _activePowerUps[key] -= Time.fixedDeltaTime;
                if (_activePowerUps[key] < 0)
                {


                    // An expired power-up also takes its talent timers and granted abilities with
                    // it.
                    _activePowerUps.Remove(key);
                    switch (key)
                    {
                        case PowerUp.Magnet:
                            _activeMagnetTalents.Clear();

                            if (_activeActivatableAbilities.ContainsKey(PowerUp.Magnet))
                            {
                                _activeActivatableAbilities.Remove(PowerUp.Magnet);
                            }
                            break;

                        case PowerUp.Invinsible:
                            _activeInvinsibleTalents.Clear();
                            if (_activeActivatableAbilities.ContainsKey(PowerUp.Invinsible))
                            {
                                _activeActivatableAbilities.Remove(PowerUp.Invinsible);
                            }

                            break;
                        case PowerUp.DoubleCoins:
                            _activeDoubleCoinTalents.Clear();
                            if (_activeActivatableAbilities.ContainsKey(PowerUp.DoubleCoins))
                            {
                                _activeActivatableAbilities.Remove(PowerUp.DoubleCoins);
                            }

                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (key)
                    {
                        case PowerUp.Magnet:
                            // Talent timers only run down while their power-up is still active. A
                            // talent whose own time runs out is removed before the power-up
                            // expires.
                            List<MagnetTalent> talentKeys = new List<MagnetTalent>(_activeMagnetTalents.Keys);
                            foreach (MagnetTalent key2 in talentKeys)
                            {
                                _activeMagnetTalents[key2] -= Time.fixedDeltaTime;
                                if (_activeMagnetTalents[key2] < 0)
                                {
                                    _activeMagnetTalents.Remove(key2);
                                }
                            }

                            break;
                        case PowerUp.Invinsible:
                            List<InvinsibleTalent> inKeys = new List<InvinsibleTalent>(_activeInvinsibleTalents.Keys);
                            foreach (InvinsibleTalent key2 in inKeys)
                            {
                                _activeInvinsibleTalents[key2] -= Time.fixedDeltaTime;
                                if (_activeInvinsibleTalents[key2] < 0)
                                {
                                    _activeInvinsibleTalents.Remove(key2);
                                }
                            }
                            break;
                        case PowerUp.DoubleCoins:
                            List<DoubleCoinsTalent> dctKeys = new List<DoubleCoinsTalent>(_activeDoubleCoinTalents.Keys);
                            foreach (DoubleCoinsTalent key2 in dctKeys)
                            {
                                _activeDoubleCoinTalents[key2] -= Time.fixedDeltaTime;
                                if (_activeDoubleCoinTalents[key2] < 0)
                                {
                                    _activeDoubleCoinTalents.Remove(key2);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            if (PowerUpPlaceHolders != null)
            {
                // All slots are hidden first so slots whose power-up has ended don't keep showing
                // an old timer.
                for (int ii = 0; ii < PowerUpPlaceHolders.Count; ii++)
                {
                    if (PowerUpPlaceHolders[ii] != null)
                    {
                        PowerUpPlaceHolders[ii].gameObject.SetActive(false);
                    }
                    else
                    {
                        GameObject placeHolder = GameObject.Find("PowerUp" + (ii + 1));

                        if (placeHolder != null)
                        {
                            Image placeHolderImage = (placeHolder.GetComponent<Image>());

                            if (placeHolderImage != null)
                            {
                                PowerUpPlaceHolders[ii] = placeHolderImage;

                                PowerUpPlaceHolders[ii].gameObject.SetActive(false);
                            }
                        }
                    }
                }

                // Active power-ups fill the slots in dictionary order. The label shows whole
                // seconds, truncated: 4.7 s shows "4". The loop stops after three.
                keys = _activePowerUps.Keys.ToList();
                int index = 0;
                foreach (PowerUp key in keys)
                {

                    Sprite sprite = GetSpriteFromPowerUpEnum(key);

                    Image image = PowerUpPlaceHolders[index].GetComponent<Image>();
                    image.sprite = sprite;
                    PowerUpPlaceHolders[index].GetComponentInChildren<Text>().text = (int)_activePowerUps[key] + string.Empty;
                    PowerUpPlaceHolders[index].gameObject.SetActive(true);
                    index++;
                    if (index > 2)
                        break;
                }
            }




            // The bubble is half transparent while invincibility is active and fully transparent
            // otherwise; the object itself stays active.
            GameObject bubble = GameObject.Find("InvinsibleBubbleOnBoy");
            if (bubble != null)
            {

                SpriteRenderer sr = bubble.GetComponent<SpriteRenderer>();
                if (sr != null)
                {
                    if (_activePowerUps.ContainsKey(PowerUp.Invinsible))
                    {

                        sr.color = new Color(1, 1, 1, .5f);
                    }
                    else
                    {
                        sr.color = new Color(1, 1, 1, 0f);
                    }
                }
            }



        }

        /// <summary>
        /// Any value other than DoubleCoins or Invinsible maps to the Magnet sprite.
        /// </summary>
        public Sprite GetSpriteFromPowerUpEnum(PowerUp pu)
        {
            if (pu == PowerUp.DoubleCoins)
            {
                return DoubleCoins;
            }
            if (pu == PowerUp.Invinsible)
                return Invinsible;

            return Magnet;
        }

        /// <summary>
        /// When v is true, the object is also deactivated at the start of the next tilt.
        /// </summary>
        public void RegisterObject(GameObject go, bool v)
        {
            if (v)
            {

                RegisterObject(go);
                _objectsToKillWhenTilt.Add(go);
            }
            else
            {
                RegisterObject(go);
            }
        }

        public void RegisterObject(GameObject go)
        {

            _gameObjects.Add(go);
        }

        public void UnregisterObject(GameObject go)
        {
            _gameObjects.Remove(go);
        }

        public void SetAccelerationDownPossible(bool b)
        {
            // The broadcast happens before the flag is stored, so a listener that reads
            // GetAccelerationDownPossible still sees the old value.
            if (b) Broadcaster.Instance.TiltAreNowReady();
            else Broadcaster.Instance.TiltAreNotReadyAnymore();
            _possibleToUseAcceleration = b;
        }

        public bool GetAccelerationDownPossible()
        {
            return _possibleToUseAcceleration;
        }


        public bool GetAccelerationUpPossible()
        {
            return _possibleToUseUpAcceleration;
        }

        /// <summary>
        /// A new pickup adds the power-up with the given time. A repeat keeps the longer of the
        /// remaining and new times, unless it is invincibility with LUCKY_YOU active, which adds
        /// the two. For example, 3 s left and a 10 s pickup gives 10 s, or 13 s with LUCKY_YOU. Any
        /// power-up other than DoubleCoins or Invinsible is treated as magnet for abilities.
        /// </summary>
        public void SetPlayerPowerUp(PowerUp powerup, int time)
        {


            if (_activePowerUps.ContainsKey(powerup))
            {
                if (powerup == PowerUp.Invinsible && GetActiveInvinsibleTalents().Contains(InvinsibleTalent.LUCKY_YOU))
                {
                    _activePowerUps[powerup] += time;
                }
                else if (_activePowerUps[powerup] < time)
                {
                    _activePowerUps[powerup] = time;
                }
            }
            else
            {
                _activePowerUps.Add(powerup, time);
            }

            if (powerup == PowerUp.DoubleCoins)
            {
                SetActiveDoubleCoinAbilities();
            }
            else if (powerup == PowerUp.Invinsible)
            {
                SetActiveInvinsibleAbilities();
            }
            else
            {
                SetActiveMagnetAbilities();
            }
        }

        /// <summary>
        /// Grants talent abilities for the invincible power-up. An ability is only added when no
        /// ability with the same Text is in the group, so repeated pickups neither duplicate it nor
        /// restore its charges.
        /// </summary>
        private void SetActiveInvinsibleAbilities()
        {
            if (TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.FLY_BABY)])
            {
                ActivatableAbility ability = new ActivatableAbility();
                ability.Text = "Fly Baby!";
                ability.ImageIcon = FlyBabyIcon;
                ability.Charges = 2;
                ability.Action = delegate
                {
                    ability.Charges--;

                    Player.Fly(5);
                };
                if (!_activeActivatableAbilities.ContainsKey(PowerUp.Invinsible))
                {
                    _activeActivatableAbilities.Add(PowerUp.Invinsible, new List<ActivatableAbility> { ability });

                }
                else if
                    (
                        !_activeActivatableAbilities[PowerUp.Invinsible].Any(a => a.Text == ability.Text)
                    )
                {
                    _activeActivatableAbilities[PowerUp.Invinsible].Add(ability);

                }
            }

            if (TalentDictionary[TalentMapper.InvinsibleTalentMapper(InvinsibleTalent.HEADSTARTER)])
            {
                ActivatableAbility ability = new ActivatableAbility();
                ability.Text = "Immunity!";
                ability.ImageIcon = ImmunityIcon;
                ability.Charges = 1;
                ability.Action = delegate
                {
                    ability.Charges--;

                    Player.HeadStart(3, 15);
                };
                if (!_activeActivatableAbilities.ContainsKey(PowerUp.Invinsible))
                {
                    _activeActivatableAbilities.Add(PowerUp.Invinsible, new List<ActivatableAbility> { ability });

                }
                else if
                    (!_activeActivatableAbilities[PowerUp.Invinsible].Any(a => a.Text == ability.Text)
                    )
                {
                    _activeActivatableAbilities[PowerUp.Invinsible].Add(ability);
                }
            }
        }

        /// <summary>
        /// Starts the player's nuke effect and calls Kill on every BasicEnemyScript in the scene.
        /// </summary>
        private void NukeScreen()
        {


            Player.StartNuke();



            BasicEnemyScript[] enemies = FindObjectsOfType<BasicEnemyScript>();
            foreach (BasicEnemyScript e in enemies)
            {
                e.Kill();
            }

        }

        /// <summary>
        /// Grants the Fire Rain ability with one charge when that talent is unlocked, and skips it
        /// if the group already holds it.
        /// </summary>
        private void SetActiveMagnetAbilities()
        {
            if (TalentDictionary[TalentMapper.MagnetTalentMapper(MagnetTalent.FIRE_RAIN)])
            {
                ActivatableAbility ability = new ActivatableAbility();
                ability.Text = "Fire Rain!";
                ability.ImageIcon = FireRainIcon;
                ability.Charges = 1;
                ability.Action = delegate
                {
                    ability.Charges--;
                    Player.StartRainFire();

                };
                if (!_activeActivatableAbilities.ContainsKey(PowerUp.Magnet))
                {
                    _activeActivatableAbilities.Add(PowerUp.Magnet, new List<ActivatableAbility> { ability });

                }
                else if
                    (
                        !_activeActivatableAbilities[PowerUp.Magnet].Any(a => a.Text == ability.Text)
                    )
                {

                    _activeActivatableAbilities[PowerUp.Magnet].Add(ability);

                }
            }
        }

        /// <summary>
        /// Grants the "Enemy's Golden!" ability, which turns enemies into chests, with one charge
        /// when that talent is unlocked.
        /// </summary>
        private void SetActiveDoubleCoinAbilities()
        {
            if (TalentDictionary[TalentMapper.DoubleCoinTalentMapper(DoubleCoinsTalent.ENEMIES_TO_CHESTS)])
            {
                ActivatableAbility ability = new ActivatableAbility();
                ability.Text = "Enemy's Golden!";
                ability.ImageIcon = EnemiesToChestsIcon;
                ability.Charges = 1;
                ability.Action = delegate
                {
                    ability.Charges--;

                    EnemiesToChests();
                };

                if (!_activeActivatableAbilities.ContainsKey(PowerUp.DoubleCoins))
                {
                    _activeActivatableAbilities.Add(PowerUp.DoubleCoins, new List<ActivatableAbility> { ability });

                }
                else if
                (
                !_activeActivatableAbilities[PowerUp.DoubleCoins].Any(a => a.Text == ability.Text)
                )
                {
                       _activeActivatableAbilities[PowerUp.DoubleCoins].Add(ability);

                }
            }
        }

        /// <summary>
        /// Each enemy is deactivated rather than destroyed, and a pooled chest is placed at its
        /// last position.
        /// </summary>
        private void EnemiesToChests()
        {
            BasicEnemyScript[] enemies = FindObjectsOfType<BasicEnemyScript>();
            foreach (BasicEnemyScript e in enemies)
            {
                Vector3 positions = e.transform.position;
                e.gameObject.SetActive(false);
                GameObject go = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.CHEST);
                go.transform.position = positions;
                go.SetActive(true);
            }
        }



        /// <summary>
        /// Returns a new list of keys, so changing it doesn't affect the timers.
        /// </summary>
        public List<PowerUp> GetActivePowerUps()
        {
            if (_activePowerUps == null || _activePowerUps.Count == 0)
                return new List<PowerUp>();


            return _activePowerUps.Keys.ToList();
        }

        public List<DoubleCoinsTalent> GetActiveDoubleCoinTalents()
        {
            if (_activeDoubleCoinTalents == null || _activeDoubleCoinTalents.Count == 0)
                return new List<DoubleCoinsTalent>();


            return _activeDoubleCoinTalents.Keys.ToList();
        }

        public List<InvinsibleTalent> GetActiveInvinsibleTalents()
        {
            if (_activeInvinsibleTalents == null || _activeInvinsibleTalents.Count == 0)
                return new List<InvinsibleTalent>();


            return _activeInvinsibleTalents.Keys.ToList();
        }

        public List<MagnetTalent> GetActiveMagnetTalents()
        {
            if (_activeMagnetTalents == null || _activeMagnetTalents.Count == 0)
                return new List<MagnetTalent>();


            return _activeMagnetTalents.Keys.ToList();
        }

        /// <summary>
        /// Moves between build scenes 2 and 4: from 2 it goes to 4, and from any other scene to 2.
        /// Invoke finds LoadNextLevel by its name string, so renaming that method breaks the call
        /// without a compile error.
        /// </summary>
        public void GoToOtherLevel(float time)
        {
            Player.Stop();

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 2)
            {
                _nextSceneIndex = 4;
            }
            else
            {
                _nextSceneIndex = 2;
            }
            Invoke("LoadNextLevel", time);
        }

        private void LoadNextLevel()
        {
            Player.AfterStop();
            SceneLoaderManager.Instance.ShowLoadingScene(_nextSceneIndex);
        }

        /// <summary>
        /// Every star resets the spawner's chance to its start value. Reaching StarsNeeded
        /// schedules the bonus 1.5 s later.
        /// </summary>
        public void StarCollected()
        {
            Broadcaster.Instance.QuestObjectiveTriggered(QuestType.STAR_COLLECTED);

            StarSpawnerScript.Chance = StarSpawnerScript.StartChance;
            _stars++;
            if (_stars >= StarsNeeded)
            {
                Invoke("RemoveStars", 1.5f);

            }
        }

        /// <summary>
        /// Adds 25% to the score, truncated toward zero: 1000 becomes 1250. It also resets the star
        /// count.
        /// </summary>
        private void RemoveStars()
        {
            _playerScore = (int)(_playerScore * 1.25f);
            _stars = 0;
        }

        /// <summary>
        /// Adds experience and levels up while it exceeds the current cost, saving the multiplier
        /// after each level and a talent point on every level divisible by 4. For example,
        /// multiplier 1 costs 301. Gaining 700 XP leaves 399, moves to level 2 with cost 602, and
        /// stops there. Equal experience doesn't level up because the test is strict.
        /// </summary>
        public void IncreaseExperience(int experienceGain)
        {
            if (_multiplier >= C_maximumMultiplier)
            {
                return;
            }
            _experience += experienceGain;


            while (_experience > _experienceToNextMultiplier && _multiplier < C_maximumMultiplier)
            {

                _experience -= _experienceToNextMultiplier;
                PlayerPrefs.SetInt("Multiplier", ++_multiplier);
                if (_multiplier % 4 == 0)
                {
                    // The count is read back from PlayerPrefs before the increment so that points
                    // spent elsewhere are respected.
                    Talents = PlayerPrefs.GetInt("Talents", 0);
                    PlayerPrefs.SetInt("Talents", ++Talents);
                }
                _experienceToNextMultiplier = CalculateExperienceToNextMultiplier();
            }
            PlayerPrefs.SetInt("XP", _experience);
        }


        /// <summary>
        /// The cost is 300 × multiplier plus 1.5^multiplier truncated, clamped between 300 and
        /// 50000. Multiplier 20 gives 6000 + 3325 = 9325. By multiplier 30 the power term alone
        /// passes 190000, so the clamp holds it at 50000.
        /// </summary>
        private int CalculateExperienceToNextMultiplier()
        {
            return Mathf.Clamp(ExperienceToFirstMultiplierGain * _multiplier + (int)Mathf.Pow(1.5f, _multiplier), ExperienceToFirstMultiplierGain, MaximumExperienceToGainAMultiplier);
        }


        /// <summary>
        /// Same formula as CalculateExperienceToNextMultiplier, but for any given level rather than
        /// the current one.
        /// </summary>
        public int CalculateExperienceForMultiplierLevel(int multiplier)
        {
            return Mathf.Clamp(ExperienceToFirstMultiplierGain * multiplier + (int)Mathf.Pow(1.5f, multiplier), ExperienceToFirstMultiplierGain, MaximumExperienceToGainAMultiplier);
        }

        /// <summary>
        /// Pauses by stopping the player and showing a dialog. "Resume" calls AfterStop, and "Home"
        /// loads build scene 1 without calling EndGame.
        /// </summary>
        public void PauseGame()
        {
            Player.Stop();
            ModalManager.Instance.ShowDialog("Paused", "What do you want to do?", "Resume", delegate
            {
                Player.AfterStop();
            }, "Home", delegate
            {
                SceneLoaderManager.Instance.ShowLoadingScene(1);


            });


        }
    }
}
