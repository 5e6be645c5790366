/*
 * Contract for objects that can halt and later resume their own activity.
 */
using UnityEngine;
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.Enums;

namespace Assets.Scripts
{
    public interface  IStoppableEnvironment
    {
        void Stop();
        void StartAgain();
    }
}
