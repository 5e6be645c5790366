using UnityEngine;
using System;
using Assets.Scripts.GlobalScripts;

namespace Assets.Scripts.LevelScripts
{
    public class VisibleDestroyerScript : MonoBehaviour
    {
        public GameObject Player;
        private Vector2 _previousPlayerPosition;
        public ScrollScript ScrollScript;
        private Rigidbody2D _rigidbody2D;
        private float _standardOffset;

        private bool _stopped;
        // Use this for initialization
        void Start()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Player" && GameManager.Instance.Player.IsAlive)
            {
                GameManager.Instance.ChangePlayerHealth(-1);
            }
        }

        public void Stop() //Used for spawning the player
        {
            _stopped = true;
            _rigidbody2D.velocity = Vector2.zero;
        }

        public void AfterStop()
        {
            _stopped = false;
        }
        // Update is called once per frame
        void FixedUpdate()
        {
            if (Player == null)
            {
                Player = GameObject.FindGameObjectWithTag("Player");
                // The horizontal gap at first sight of the player is kept as the distance this
                // object trails behind.
                _standardOffset = Math.Abs(Player.transform.position.x - _rigidbody2D.transform.position.x);
            }

            if (_stopped)
                return;

            var playerPos = Player.transform.position;

            // A player moving under 0.02 units per physics step counts as standing still: the
            // world scroll halts and this object moves forward at 2.
            if (Math.Abs(playerPos.x - _previousPlayerPosition.x) < 0.02f) //Player is for some reason not moving. Could be in the beginning
            {
                _rigidbody2D.velocity = new Vector2(2f,0);
                ScrollScript.Stop(); //We want to freeze the world in this beginning situation
            }
            else if (Math.Abs(transform.position.x - playerPos.x) < _standardOffset)
            {
                _rigidbody2D.velocity = new Vector2(0.3f, 0);
                ScrollScript.StartAgain(); //We might have been stopped while travelling in the previous block but if we are in the void we need to scroll again
            }
            else
            {
                transform.position = new Vector3(playerPos.x - _standardOffset, transform.position.y, 0);
                ScrollScript.StartAgain();
            }
            _previousPlayerPosition = playerPos;
        }
    }
}
