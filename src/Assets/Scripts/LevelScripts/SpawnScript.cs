/*
 * Spawns the next environment segment from object pools when a ground spawn point enters this
 * object's trigger, and raises the game difficulty over time. OnTriggerEnter2D marks the spawn
 * point as used and calls Spawn. Spawn picks a pooled segment by difficulty, avoids repeating the
 * previous one by name, and places it at this object. Every few segments it tilts the segment by
 * 90 degrees to make a turn. Update advances the timer that switches difficulty through
 * GameManager, which Spawn reads, and drops extra coins when the extra-coins talent is active.
 * Start must run first to set the timer and the first turn count.
 */
using System;
using Assets.Scripts.CharacterScripts;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;
using UnityStandardAssets._2D;
using Random = UnityEngine.Random;

namespace Assets.Scripts.LevelScripts
{
    public class SpawnScript : MonoBehaviour
    {
        public GameObject Player;
        /// <summary>
        /// Most recently spawned segment; Spawn compares its name with each new candidate to reject
        /// a repeat.
        /// </summary>
        public GameObject _lastSpawn;
        /// <summary>
        /// Bounds for the random number of spawns between turns. Random.Range with ints excludes
        /// the upper bound, so the defaults give 3 to 9.
        /// </summary>
        public int MinTurnCount = 3;
        public int MaxTurnCount = 10;
        private float _startPixelMin;
        private float _startPixelMax;
        private int _lastGameObjectSpawned;
        private float _pixelsToNextSpawn;
        /// <summary>
        /// Counts spawns since the last turn; _nextTurn below is the count that triggers the next
        /// turn.
        /// </summary>
        private int _lastTurnCount;
        private int _nextTurn;
        private float _currentSpeed;
        /// <summary>
        /// Advanced in Update and checked against 0.4 seconds in Spawn; reset only when a spawn is
        /// accepted.
        /// </summary>
        private float _secondsSinceLastSpawn;
        /// <summary>
        /// Accumulates every frame even without the coin talent, and resets only after a coin
        /// column is dropped.
        /// </summary>
        private float _goldTimer;

        //For more enviroments pr difficulty
        private float _timer;
        /// <summary>
        /// Seconds of play after which Update forces MEDIUM and then HARD difficulty; both are set
        /// in Start.
        /// </summary>
        private float _timeToMedium;
        private float _timeToHard;

        // Use this for initialization
        void Start()
        {
            _nextTurn = Random.Range(MinTurnCount, MaxTurnCount);
            if (GameManager.Instance.CurrentDifficulty == Difficulty.EASY) //In easy we do not want to to medium/hard level objects initially
            {
                // The timer starts ahead on higher difficulties so the switch in Update does not
                // drop them back: 60 is already past the medium threshold of 30, and 91 reaches
                // the hard threshold of 91 at the first update.
                _timer = 00;
            }
            else if (GameManager.Instance.CurrentDifficulty == Difficulty.MEDIUM)
            {
                _timer = 60; //In medium we do not want to use the hard level objects
            }
            else
            {
                _timer = 91;
            }
            _timeToMedium = 30;
            _timeToHard = 91;
            _nextTurn = Random.Range(MinTurnCount, MaxTurnCount);
            _currentSpeed = Platformer2DUserControl.GetSpeedModifier();
        }

        void Spawn()
        {
            // Ignores any spawn request within 0.4 seconds of the last accepted one, so several
            // spawn points entering close together yield one segment.
            if (_secondsSinceLastSpawn < 0.4f)
            {
                return;
            }

            _secondsSinceLastSpawn = 0; //We only want it to spawn once. This fixes an exception where single spawn-pooints was used.
            GameObject newEnvironment = null;
            // Draws up to six candidates. Draws 0 to 4 may be rejected for matching the previous
            // name, and the draw at i == 5 is kept whatever it is.
            for (int i = 0;; i++) //Simple lazy infinite loop. Quits with break
            {
                if (GameManager.Instance.CurrentDifficulty == Difficulty.EASY)
                {
                    newEnvironment = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.ENVIRONMENT_EASY);
                }
                else if (GameManager.Instance.CurrentDifficulty == Difficulty.MEDIUM)
                {
                    // MEDIUM takes a medium segment when the roll is 0 to 69, 70 percent of the
                    // time, and an easy one otherwise; HARD below splits hard and medium 50/50.
                    int val = Random.Range(0, 100);
                    if (val < 70)
                    {
                        newEnvironment = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.ENVIRONMENT_MEDIUM);
                    }
                    else
                    {
                        newEnvironment = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.ENVIRONMENT_EASY);
                    }
                }
                else
                {
                    int val = Random.Range(0, 100);
                    if (val < 50)
                    {
                        newEnvironment = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.ENVIRONMENT_HARD);
                    }
                    else
                    {
                        newEnvironment = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.ENVIRONMENT_MEDIUM);
                    }
                }

                if (i >= 5)
                {
                    break; //Avoid a situation where we are not able to find a spawn-object that is not equals to current last spawned
                }

                if (_lastSpawn != null && _lastSpawn.name == newEnvironment.name)
                {
                    continue; //Avoid that we get the same environment twice
                }

                break;
            }

            _lastSpawn = newEnvironment;
                
            // Sets position to this spawner's x and y with z 0 and resets rotation, because pooled
            // objects keep the transform from their last use.
            newEnvironment.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 0);
            newEnvironment.transform.rotation = Quaternion.identity;
            newEnvironment.SetActive(true);
            GameObject spawnEndPoint = null;
            // Activates every child and grandchild; deeper descendants are left as they are. While
            // the player is dead, their sprites are tinted dark at 60 percent opacity.
            foreach (Transform child in newEnvironment.transform)
            {
                child.gameObject.SetActive(true);
                if (!GameManager.Instance.Player.IsAlive)
                {
                    SpriteRenderer renderer = child.gameObject.GetComponent<SpriteRenderer>();
                    if(renderer != null)
                        renderer.color = new Color(0.1f,0.1f,0.1f,0.6f);
                }
                foreach (Transform child2 in child)
                {
                    child2.gameObject.SetActive(true);
                    if (!GameManager.Instance.Player.IsAlive)
                    {
                        SpriteRenderer renderer = child2.gameObject.GetComponent<SpriteRenderer>();
                        if (renderer != null)
                            renderer.color = new Color(0.1f, 0.1f, 0.1f, 0.6f);
                    }
                }
                // A child with GroundSpawnPoint in its name is the segment's end marker, the same
                // name OnTriggerEnter2D looks for to request the next spawn.
                if (child.name.Contains("GroundSpawnPoint"))
                {
                    spawnEndPoint = child.gameObject;
                }
            }
            // Both acceleration flags are cleared on every spawn, and one is set again only if
            // this segment becomes a turn.
            GameManager.Instance.SetAccelerationDownPossible(false);
            GameManager.Instance.SetAccelerationUpPossible(false);

            // The post-increment compares the old count. With _nextTurn at 3 after a reset, spawns
            // see 0, 1 and 2 and pass, and the fourth spawn turns. The count still rises while the
            // player is dead or in headstart, so a turn can come on the first spawn after that
            // ends.
            if (_lastTurnCount++ >= _nextTurn && GameManager.Instance.Player.IsAlive && !GameManager.Instance.Player.DoingHeadstart)
            {
                EnvironmentScript environmentScript = newEnvironment.GetComponent<EnvironmentScript>();
                if(environmentScript != null)
                    environmentScript.Tilted = true;

                // Detaching the end marker keeps it out of the move and rotation below. Assigning
                // the parent again keeps its world position, so it stays where the straight
                // segment would have ended.
                spawnEndPoint.transform.parent = null;
                int val = Random.Range(0, 2);
                if (val == 0)
                {
                    newEnvironment.transform.Translate(3,0,0); //We want the turn to occur in the middle of the environment
                    // Translate works in local space, so the second move of 3 runs along the
                    // rotated axis. At -90 the segment turns clockwise and leads downward; at +90
                    // below it leads upward.
                    newEnvironment.transform.Rotate(Vector3.forward * -90);
                    newEnvironment.transform.Translate(3, 0, 0);
                    GameManager.Instance.SetAccelerationDownPossible(true);
                }
                else
                {
                    newEnvironment.transform.Translate(3, 0, 0);
                    newEnvironment.transform.Rotate(Vector3.forward * 90);
                    newEnvironment.transform.Translate(3, 0, 0);
                    GameManager.Instance.SetAccelerationUpPossible(true);
                }
                spawnEndPoint.transform.parent = newEnvironment.transform;
                _lastTurnCount = 0;
                int diff = 0;
                if (GameManager.Instance.CurrentDifficulty == Difficulty.HARD) //The faster the shorter interval between turns in worldspace tilt
                {
                    diff = 2;
                }
                else if (GameManager.Instance.CurrentDifficulty == Difficulty.MEDIUM)
                {
                    diff = 1;
                }
                // HARD lowers both bounds by 2 and MEDIUM by 1. With the defaults, HARD gives 1 to
                // 7 spawns, MEDIUM 2 to 8 and EASY 3 to 9. The Math.Max floors keep the lower
                // bound at 0 or more and the upper bound at 2 or more.
                _nextTurn = Random.Range(Math.Max(MinTurnCount - diff, 0), Math.Max(MaxTurnCount - diff,2));
                // Moving parts in the tilted segment are halted through IStoppableEnvironment,
                // then a warning sound plays and the segment is registered with GameManager.
                IStoppableEnvironment[] stoppables = newEnvironment.GetComponentsInChildren<IStoppableEnvironment>();
                foreach (IStoppableEnvironment stoppable in stoppables)
                {
                    stoppable.Stop();
                }
                AudioManager.Instance.Play("Carefull", 1f);
                GameManager.Instance.RegisterObject(newEnvironment);
            }

        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Only colliders whose name contains GroundSpawnPoint count, and HasBeenUsedThisTime
            // lets each one request at most one Spawn while the flag stays set.
            if (other.name.Contains("GroundSpawnPoint"))
            {
                GroundSpawnPointScript groundSpawnPointScript = other.GetComponent<GroundSpawnPointScript>();
                if (groundSpawnPointScript != null && !groundSpawnPointScript.HasBeenUsedThisTime)
                {
                    groundSpawnPointScript.HasBeenUsedThisTime = true;
                    Spawn();
                }
            }

        }

        // Update is called once per frame
        void Update()
        {
            // _timer only grows, so here difficulty only rises: above 30 seconds it is MEDIUM and
            // above 91 it is HARD, written again every frame.
            _timer += Time.deltaTime;
            _secondsSinceLastSpawn += Time.deltaTime;
            if (_timer > _timeToMedium)
            {
                GameManager.Instance.CurrentDifficulty = Difficulty.MEDIUM;
            }
            if (_timer > _timeToHard)
            {
                GameManager.Instance.CurrentDifficulty = Difficulty.HARD;
            }


            _goldTimer += Time.deltaTime;
            if (GameManager.Instance.GetActiveDoubleCoinTalents().Contains(DoubleCoinsTalent.EXTRA_COINS)) //If player has double-coin talent
            {
                if (_goldTimer > 2) //And extra gold has not be spawned for 2 seconds
                {
                    
                    // Drops three pooled coins in a vertical column at y - 1, y and y + 1 around
                    // the spawner, at z 3.
                    GameObject gold = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                    gold.SetActive(true);
                    gold.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 3);
                    gold.transform.rotation = Quaternion.identity;

                    GameObject gold2 = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                    gold2.SetActive(true);
                    gold2.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, 3);
                    gold2.transform.rotation = Quaternion.identity;

                    GameObject gold3 = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.COIN);
                    gold3.SetActive(true);
                    gold3.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 1, 3);
                    gold3.transform.rotation = Quaternion.identity;

                    _goldTimer = 0;
                }
            }
        }
    }
}
