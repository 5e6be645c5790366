/*
 * Spawns at most one random power-up at its own position when it starts. With the LUCKY_YOU talent
 * active, it may also spawn an invincibility bubble. All objects come from ObjectPoolingScript.
 */
using System.Collections.Generic;
using Assets.Scripts.Enums;
using Assets.Scripts.GlobalScripts;
using UnityEngine;

namespace Assets.Scripts.LevelScripts.PowerUps
{
    public class PowerUpSpawner : MonoBehaviour
    {
        public List<ObjectPoolType> PowerUps;
        /// <summary>
        /// Percent chance out of 100, compared against a roll of 0..99.
        /// </summary>
        public int Chance = 20;


        private void Start()
        {
            // A null or empty list spawns nothing, not even the LUCKY_YOU bubble.
            if (PowerUps != null && PowerUps.Count != 0)
            {
                // One shared roll drives both checks. With Chance 20, rolls 0..19 spawn the
                // power-up and the bubble, 20..29 spawn only the bubble, and 30 and up spawn
                // nothing.
                var roll = Random.Range(0, 100);
                if (roll < Chance)
                {
                    var selectPowerUp = PowerUps[Random.Range(0, PowerUps.Count)];
                    var powerUp = ObjectPoolingScript.Instance.GetObjectFromPool(selectPowerUp);
                    powerUp.transform.position = transform.position;
                    powerUp.transform.rotation = Quaternion.identity;
                    powerUp.SetActive(true);
                    // The power-up is parented to this spawner's parent; the bubble below is not
                    // reparented.
                    powerUp.transform.parent = transform.parent;
                }
                if (GameManager.Instance.GetActiveInvinsibleTalents().Contains(InvinsibleTalent.LUCKY_YOU))
                {
                    if(roll < Chance + 10)
                    {
                        var invinsibleBubble = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.INVINSIBLE);
                        invinsibleBubble.transform.position = transform.position;
                        invinsibleBubble.transform.rotation = Quaternion.identity;
                        invinsibleBubble.SetActive(true);
                    }
                }
            }
        }        
    }
}
