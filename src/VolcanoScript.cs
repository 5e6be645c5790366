/*
 * Fires pooled bullets on a timer in one of four directions. OnEnable resets the position and
 * schedules the first Shoot after 0.2 seconds. Each Shoot schedules the next one TimePrShot later
 * before firing, so the chain ends only when a check returns early. StartAgain cancels any pending
 * call and starts one new chain.
 */
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.CharacterScripts;
using Assets.Scripts.Enums;
using UnityEngine;

public class VolcanoScript : MonoBehaviour, IStoppableEnvironment
{
    public float ShotSpeed = 4;
    /// <summary>
    /// Seconds between shots, and also the delay StartAgain waits before the first shot.
    /// </summary>
    public float TimePrShot;
    public Vector3 _initialPos;
    private bool _stopped;
    public Direction ShotDirection;

    public List<GameObject> IgnoreList;
    // Use this for initialization

    void Awake()
    {
        _initialPos = transform.localPosition;
    }
    void OnEnable () {
	    transform.localPosition = _initialPos;
        Invoke("Shoot", 0.2f); //Force start of shooting
	}

    private void Shoot()
    {
        // Ends the chain without rescheduling when the component is not active and enabled;
        // OnEnable starts a new one.
        if (!isActiveAndEnabled)
        {
            return;
        }

        if (_stopped)
        {
            return;
        }
        Invoke("Shoot", TimePrShot);
        GameObject bullet = ObjectPoolingScript.Instance.GetObjectFromPool(ObjectPoolType.BULLET);
        bullet.SetActive(true);
        bullet.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        // The pooled bullet's collider is replaced with a new BoxCollider2D set as a trigger.
        var oldCollider = bullet.GetComponent<BoxCollider2D>();
        Destroy(oldCollider);
        var col = bullet.AddComponent<BoxCollider2D>();
        col.isTrigger = true;
        bullet.transform.position = gameObject.transform.position;
        bullet.transform.localRotation = Quaternion.identity;
        // Bullets are rotated to face travel: 90 degrees for up, -90 for down, 180 for left, none
        // for right.
        if (ShotDirection == Direction.UP)
        {
            bullet.transform.Rotate(new Vector3(0, 0, 90));
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(0, ShotSpeed);
        }
        else if (ShotDirection == Direction.DOWN)
        {
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -ShotSpeed);
            bullet.transform.Rotate(new Vector3(0, 0, -90));
        }
        else if (ShotDirection == Direction.RIGHT)
        {
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(ShotSpeed, 0);
        }
        else if (ShotDirection == Direction.LEFT)
        {
            bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(-ShotSpeed, 0);
            bullet.transform.Rotate(new Vector3(0, 0, 180));
        }
        // Gives the shot this volcano as sender, adds this ignore list, and marks the player as
        // its target.
        var shotscript = bullet.GetComponent<ShotScript>();
        shotscript.Sender = gameObject;
        shotscript.IgnoreList.AddRange(IgnoreList);
        shotscript.TargetPlayer = true;
    }

    public void Stop()
    {
        _stopped = true;
    }

    public void StartAgain()
    {
        _stopped = false;
        // Cancelling first leaves only one chain running, even if a call was still pending.
        CancelInvoke("Shoot");
        //We don't want it to shoot right after coming back
        Invoke("Shoot", TimePrShot);
    }
}
