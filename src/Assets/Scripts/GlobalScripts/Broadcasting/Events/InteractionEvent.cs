using System;
using Assets.Scripts.Model;

namespace Assets.Scripts.GlobalScripts.Broadcasting.Events
{
    /// <summary>
    /// Event data for a pickup: what was picked up and how many.
    /// </summary>
    public class InteractionEvent : EventArgs
    {
        public InteractionEvent(InteractionType interactionType, int amount)
        {
            InteractionType = interactionType;
            Amount = amount;
        }

        public InteractionType InteractionType { get; private set; }
        public int Amount { get; private set; }
    }
}
