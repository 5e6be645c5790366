/*
 * Event arguments that carry a single LeaderboardObject to handlers.
 */
using System;
using Assets.Scripts.GlobalScripts;

namespace Assets.Scripts.Model
{
    public class LeaderboardObjectUpdateEventArgs : EventArgs
    {
        public LeaderboardObject LeaderboardObject { get; set; }

    }
}
