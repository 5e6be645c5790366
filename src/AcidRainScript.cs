/*
 * Toggles a set of acid drop objects together and switches itself off after a countdown. Enabling
 * the object activates every drop and sets the timer to 10 seconds inside that loop. FixedUpdate
 * counts the timer down and disables this object once it goes negative, and OnDisable then hides
 * every drop.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcidRainScript : MonoBehaviour
{
    public List<GameObject> AcidDrops;
    float _timer;

    void OnDisable()
    {
        foreach (var acidDrop in AcidDrops)
        {
            acidDrop.SetActive(false);
        }
    }

    void FixedUpdate()
    {
        _timer -= Time.deltaTime;
        if (_timer < 0f)
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        foreach (var acidDrop in AcidDrops)
        {
            acidDrop.SetActive(true);
            _timer = 10f;
        }
    }

    public void StartAcidRain()
    {
        foreach (var acidDrop in AcidDrops)
        {
            acidDrop.SetActive(true);
        }
    }

    public void StopAcidRain()
    {
        foreach (var acidDrop in AcidDrops)
        {
            acidDrop.SetActive(false);
        }
    }
}
