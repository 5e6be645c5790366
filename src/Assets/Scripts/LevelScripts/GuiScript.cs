/*
 * Drives the in-level HUD by polling GameManager on every OnGUI call: score, multiplier, coins,
 * stars, hearts, a life-lost label, a leaderboard target to beat and a row of ability buttons.
 * Start hides or shows the third star and the fourth heart according to two talents, and wires the
 * pause button. Update only advances a timer, which OnGUI reads to show shop boosters for the
 * first ten seconds and the activatable abilities after that. Star and heart sprites are recolored
 * only when their count changes, tracked in _lastStars and _lastHeart.
 */
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.LevelScripts
{
    public class GuiScript : MonoBehaviour
    {
        public Text LifeLostText;
        /// <summary>
        /// Star3/Star3Back and Heart4/Heart4Back are shown or hidden by talents in Start; the star
        /// and heart objects read in Start are expected to carry a SpriteRenderer.
        /// </summary>
        public GameObject Star1, Star2, Star3, Star3Back, Heart1, Heart2, Heart3, Heart4, Heart4Back;
        public Text CoinsText, ScoreText, MultiplierText;

        public Button PauseButton, Activatable1, Activatable2, Activatable3, Activatable4;
        public Image Activatable1Image, Activatable2Image, Activatable3Image, Activatable4Image;
        public Image ToBeatImage;
        public Text ToBeatText;
        public GameObject ToBeatPanel, RootPanel;
        /// <summary>
        /// _star3SR stays null when the third-star talent hides that star, and _heart4SR stays null
        /// unless the fourth-heart talent is owned; UpdateStars and UpdateHearts check for null
        /// before using them.
        /// </summary>
        private SpriteRenderer _star1SR, _star2SR, _star3SR, _heart1SR, _heart2SR, _heart3SR, _heart4SR;
        /// <summary>
        /// Last counts drawn. Both start at 0, so a count of 0 on the first OnGUI changes nothing
        /// and the sprites keep their scene colors.
        /// </summary>
        private int _lastStars, _lastHeart;
        /// <summary>
        /// Seconds since this component started updating, fed by Update; OnGUI switches from the
        /// booster menu to the ability menu once it reaches 10.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Leaderboard score currently shown as the target. 0 means none has been chosen, which
        /// UpdateToBeat treats as a reason to hide the panel.
        /// </summary>
        private int _scoreToBeat;


        private void Start()
        {
            LifeLostText.text = string.Empty;
            _timer = 0;
            _star1SR = Star1.GetComponent<SpriteRenderer>();
            _star2SR = Star2.GetComponent<SpriteRenderer>();
            if (GameManager.Instance.TalentDictionary["Tree1Tier4Talent1"])
            {
                Star3.SetActive(false);
                Star3Back.SetActive(false);
            }
            else
            {
                _star3SR = Star3.GetComponent<SpriteRenderer>();
            }

            _heart1SR = Heart1.GetComponent<SpriteRenderer>();
            _heart2SR = Heart2.GetComponent<SpriteRenderer>();
            _heart3SR = Heart3.GetComponent<SpriteRenderer>();
            if (GameManager.Instance.TalentDictionary["Tree3Tier4Talent1"])
            {
                Heart4.SetActive(true);
                Heart4Back.SetActive(true);
                _heart4SR = Heart4.GetComponent<SpriteRenderer>();
            }
            else
            {
                Heart4.SetActive(false);
                Heart4Back.SetActive(false);
            }

            // Listeners are cleared first so the pause call is registered only once on this
            // button, even if it already had handlers.
            PauseButton.onClick.RemoveAllListeners();
            PauseButton.onClick.AddListener(delegate { GameManager.Instance.PauseGame(); });
        }

        private void UpdateBoosterMenu()
        {
            var temp = GameManager.Instance.GetShopAbilityBoosters().ToList();
            // Pads the list to six entries with icon-less placeholders so that indices 0 to 5
            // below are always valid. A null first icon makes ShowAbilityMenu hide the whole
            // panel, and entries past the sixth are not passed on.
            for (int i = temp.Count; i < 6; i++)
            {
                temp.Add(new ActivatableAbility
                {
                    Action = null,
                    Charges = -1,
                    ImageIcon = null,
                    Text = null
                });
            }
            ShowAbilityMenu(temp[0].ImageIcon, temp[0].Action, temp[1].ImageIcon, temp[1].Action, temp[2].ImageIcon, temp[2].Action, temp[3].ImageIcon, temp[3].Action, temp[4].ImageIcon, temp[4].Action, temp[5].ImageIcon, temp[5].Action);
        }

        private void OnGUI()
        {
            // The label reads Life Lost only while the player is dead and the game is not in a
            // menu.
            if (GameManager.Instance.Player.IsAlive
                || GameManager.Instance.GameState == GameStates.InMenu)
            {
                LifeLostText.text = string.Empty;
            }
            else
            {
                LifeLostText.text = "Life Lost";
            }

            UpdateScore();
            UpdateMultiplier();
            UpdateStars();
            UpdateHearts();
            UpdateCoins();
            UpdateToBeat();
            // For example, at _timer 4.2 the shop boosters are shown. From 10 seconds on, the
            // player's activatable abilities replace them, and ShowAbilityMenu reassigns sprites
            // and listeners on every call.
            if (_timer < 10)
                UpdateBoosterMenu();
            else
            {
                UpdateAbilities();
            }
        }

        private void Update()
        {
            _timer += Time.deltaTime;
        }

        private void UpdateToBeat()
        {
            // A null sprite means no target is being shown yet, so the leaderboard is searched;
            // once a sprite is set, later calls only update the remaining gap.
            if (ToBeatImage.sprite == null)
            {
                var leaderboard = FacebookComm.Instance.Leaderboard;
                if (leaderboard != null && leaderboard.Count > 0)
                {
                    var score = GameManager.Instance.GetScore();
                    // Entries are walked from lowest to highest score and the first one above the
                    // current score is taken. Example: score 120 and entries 100, 150, 300 pick
                    // 150 and show 30.
                    foreach (var leaderboardObject in leaderboard.OrderBy(e => int.Parse(e.Score)))
                    {
                        var scoreToBeat = 0;
                        if (int.TryParse(leaderboardObject.Score, out scoreToBeat) && scoreToBeat > score)
                        {
                            // Without a texture the sprite stays null, so the next call repeats
                            // the search while the text and target are still updated.
                            if (leaderboardObject.Texture != null)
                                ToBeatImage.sprite = Sprite.Create(leaderboardObject.Texture, new Rect(0.0f, 0.0f, leaderboardObject.Texture.width, leaderboardObject.Texture.height), new Vector2(0.5f, 0.5f));
                            ToBeatText.text = (scoreToBeat - score) + string.Empty;
                            _scoreToBeat = scoreToBeat;
                            break;
                        }
                    }
                    // If no entry beats the score, _scoreToBeat keeps a value not above the score
                    // (0 at first) and the panel is hidden.
                    if (_scoreToBeat <= score) ToBeatPanel.SetActive(false);
                }
                else
                {
                    ToBeatPanel.SetActive(false);
                }
            }
            else
            {
                // Passing the target clears the sprite, which makes the next call search again.
                // With score 160 against target 150, the next pick is 300, showing 140.
                if (_scoreToBeat != 0 && GameManager.Instance.GetScore() > _scoreToBeat)
                {
                    ToBeatImage.sprite = null;
                }
                else if (_scoreToBeat == 0)
                {
                    ToBeatPanel.SetActive(false);
                }
                else
                {
                    // Otherwise the shown gap shrinks as the score rises toward the target.
                    ToBeatText.text = (_scoreToBeat - GameManager.Instance.GetScore()) + string.Empty;
                }
            }
        }

        private void UpdateCoins()
        {
            var coins = GameManager.Instance.Coins;
            var coinText = coins.ToString();
            CoinsText.text = coinText;
        }

        private void UpdateAbilities()
        {
            var temp = GameManager.Instance.GetActivatableAbilities().ToList();
            // Same six-slot padding as UpdateBoosterMenu, applied to the abilities list.
            for (int i = temp.Count; i < 6; i++)
            {
                temp.Add(new ActivatableAbility
                {
                    Action = null,
                    Charges = -1,
                    ImageIcon = null,
                    Text = null
                });
            }
            ShowAbilityMenu(temp[0].ImageIcon, temp[0].Action, temp[1].ImageIcon, temp[1].Action, temp[2].ImageIcon, temp[2].Action, temp[3].ImageIcon, temp[3].Action, temp[4].ImageIcon, temp[4].Action, temp[5].ImageIcon, temp[5].Action);
        }

        private void UpdateScore()
        {
            var score = GameManager.Instance.GetScore();
            var scoreText = score.ToString();
            ScoreText.text = scoreText;
        }

        private void UpdateMultiplier()
        {
            var multiplier = GameManager.Instance.GetMultiplier();
            // The temporary multiplier is added only when it is positive, while the boosted one is
            // always added. Example: base 2, temporary 0 and boosted 1 show X3.
            if (GameManager.Instance.GetTemporaryMultiplier() > 0)
            {
                multiplier += GameManager.Instance.GetTemporaryMultiplier();
            }
            multiplier += GameManager.Instance.GetBoostedMultiplier();
            var multiplierText = multiplier.ToString();
            MultiplierText.text = "X" + multiplierText;
        }

        private void UpdateStars()
        {
            var stars = GameManager.Instance.GetStars();
            if (stars != _lastStars)
            {
                _lastStars = stars;
                _star1SR.color = new Color(1f, 1f, 1f, 1f);
                _star2SR.color = new Color(1f, 1f, 1f, 1f);
                if (_star3SR != null)
                    _star3SR.color = new Color(1f, 1f, 1f, 1f);
                // Every sprite is first made opaque, then one sprite per counted star is made
                // fully transparent. Example: 2 stars turn the first two transparent and leave the
                // third opaque; a count above 3 changes nothing more.
                if (stars > 0)
                {
                    _star1SR.color = new Color(1f, 1f, 1f, 0f);
                }
                if (stars > 1)
                {
                    _star2SR.color = new Color(1f, 1f, 1f, 0f);
                }
                if (stars > 2 && _star3SR != null)
                {
                    _star3SR.color = new Color(1f, 1f, 1f, 0f);
                }
            }

        }

        private void UpdateHearts()
        {
            int currentHearts = GameManager.Instance.PlayerHealth;
            if (currentHearts != _lastHeart)
            {
                _lastHeart = currentHearts;
                _heart1SR.color = new Color(1f, 1f, 1f, 1f);
                _heart2SR.color = new Color(1f, 1f, 1f, 1f);
                _heart3SR.color = new Color(1f, 1f, 1f, 1f);
                if (_heart4SR != null)
                    _heart4SR.color = new Color(1f, 1f, 1f, 1f);
                // Same scheme as the stars: with 3 health the first three hearts go transparent
                // and the fourth, when present, stays opaque.
                if (currentHearts > 0)
                {
                    _heart1SR.color = new Color(1f, 1f, 1f, 0f);
                }
                if (currentHearts > 1)
                {
                    _heart2SR.color = new Color(1f, 1f, 1f, 0f);
                }
                if (currentHearts > 2)
                {
                    _heart3SR.color = new Color(1f, 1f, 1f, 0f);
                }
                if (currentHearts > 3 && _heart4SR != null)
                {
                    _heart4SR.color = new Color(1f, 1f, 1f, 0f);
                }
            }

        }

        public void ShowAbilityMenu(Sprite image1, UnityEngine.Events.UnityAction action1, Sprite image2 = null, UnityEngine.Events.UnityAction action2 = null, Sprite image3 = null, UnityEngine.Events.UnityAction action3 = null, Sprite image4 = null, UnityEngine.Events.UnityAction action4 = null, Sprite image5 = null, UnityEngine.Events.UnityAction action5 = null, Sprite image6 = null, UnityEngine.Events.UnityAction action6 = null)
        {
            // A null first image hides the whole root panel and returns, leaving the other slots
            // as they were.
            if (image1 == null)
            {
                RootPanel.SetActive(false);
                return;
            }
            RootPanel.SetActive(true);
            Activatable1.gameObject.SetActive(true);
            Activatable1Image.sprite = image1;
            // Clearing before adding keeps exactly one listener per button, even though this runs
            // on every OnGUI call.
            Activatable1.onClick.RemoveAllListeners();
            Activatable1.onClick.AddListener(action1);
            // Slots 2 to 4 are each shown only when their image is non-null, and hidden otherwise.
            if (image2 != null)
            {
                Activatable2.gameObject.SetActive(true);
                Activatable2Image.sprite = image2;
                Activatable2.onClick.RemoveAllListeners();
                Activatable2.onClick.AddListener(action2);
            }
            else
            {
                Activatable2.gameObject.SetActive(false);
            }
            if (image3 != null)
            {
                Activatable3.gameObject.SetActive(true);
                Activatable3Image.sprite = image3;
                Activatable3.onClick.RemoveAllListeners();
                Activatable3.onClick.AddListener(action3);
            }
            else
            {
                Activatable3.gameObject.SetActive(false);
            }

            if (image4 != null)
            {
                Activatable4.gameObject.SetActive(true);
                Activatable4Image.sprite = image4;
                Activatable4.onClick.RemoveAllListeners();
                Activatable4.onClick.AddListener(action4);
            }
            else
            {
                Activatable4.gameObject.SetActive(false);
            }
        }
    }
}
