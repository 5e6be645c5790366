using System;
using Assets.Scripts.Model;

namespace Assets.Scripts.GlobalScripts.Broadcasting.Events
{
    /// <summary>
    /// Event data carrying the quest that was completed.
    /// </summary>
    public class MissionEvent : EventArgs
    {
        public MissionEvent(Quest mission)
        {
            Mission = mission;
        }

        public Quest Mission { get; private set; }
    }
}
