/*
 * When the player touches the trigger, the chest plays its open animation and sound, then Update
 * pulls a random number of coins from the pool one every 0.08 seconds, places each at the chest
 * and calls PlayerTaken on it.
 */
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.LevelScripts;
using UnityEngine;

public class ChestScript : MonoBehaviour
{
    bool _triggered;
    private Animator _animator;
    private int _counter;
    private int _amount;
    private float _timer;
    public Sprite InitialSprite;

    /// <summary>
    /// Restores InitialSprite whenever the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        GetComponent<SpriteRenderer>().sprite = InitialSprite;
    }

    // Use this for initialization
    void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            _animator.Play("ChestOpenAnimation");
            AudioManager.Instance.Play("OpenDoor", 1f);
            // Entering again resets the counter and draws a new amount, so the payout restarts.
            _triggered = true;
            _counter = 0;
            // The integer overload excludes the upper bound, giving 20 to 49 coins.
            _amount = Random.Range(20, 50);
            _timer = 0.08f;
        }
    }

    void Update()
    {
        if (_triggered)
        {
            if (_timer < 0)
            {
                if (_counter < _amount)
                {
                    var coin = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                    coin.SetActive(true);
                    coin.transform.position = transform.position;
                    coin.GetComponent<CoinScript>().PlayerTaken();
                    _counter++;
                }
                else
                {
                    // This is reached one interval after the last coin.
                    _triggered = false;
                }
                _timer = 0.08f;
            }
            else
            {
                _timer -= Time.deltaTime;
            }
        }
    }
}
