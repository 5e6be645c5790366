using System;
using UnityEngine;

namespace Assets.Scripts.GlobalScripts.Broadcasting.Events
{
    /// <summary>
    /// Event data for an enemy's death: where it died and what kind of enemy it was.
    /// </summary>
    public class EnemyDiedEvent : EventArgs
    {
        public EnemyDiedEvent(Vector3 position, Type enemyType)
        {
            Position = position;
            EnemyType = enemyType;
        }

        public Vector3 Position { get; private set; }
        public Type EnemyType { get; private set; }
    }
}
