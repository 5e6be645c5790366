/*
 * Relays game happenings to subscribers through one shared instance created on first use. It is a
 * plain object held in a static field, so its handlers survive scene loads until subscribers
 * remove them. Every raise method checks for listeners first, so raising an event that nobody
 * listens to does nothing. EnemyDied is the only method that raises a second event.
 */
using System;
using Assets.Scripts.GlobalScripts.Broadcasting.Events;
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.GlobalScripts.Broadcasting
{
    /// <summary>
    /// One shared instance that passes game happenings on to whoever listens. Each method raises
    /// the event of the same name.
    /// </summary>
    public class Broadcaster
    {
        private static Broadcaster _instance;

        public static Broadcaster Instance
        {
            // The instance is created on first access, not placed in a scene, so every caller
            // shares the same one from the start.
            get { return _instance ?? (_instance = new Broadcaster()); }
        }

        public event EventHandler<QuestInteractionEvent> QuestInteractionEventHandler;
        public event EventHandler<EnemyDiedEvent> EnemyDiedEventHandler;
        public event EventHandler<MissionEvent> MissionCompletedEventHandler;
        public event EventHandler<InteractionEvent> PickupHappenedEventHandler;
        /// <summary>
        /// The four tilt events carry no data, only EventArgs.Empty; handlers tell them apart by
        /// which event fired.
        /// </summary>
        public event EventHandler TiltReadyEventHandler;
        public event EventHandler TiltNotAvailableAnymoreEventHandler;
        public event EventHandler TiltUpReadyEventHandler;
        public event EventHandler TiltUpNotAvailableAnymoreEventHandler;

        public void QuestObjectiveTriggered(QuestType questType)
        {
            if (QuestInteractionEventHandler != null)
            {
                QuestInteractionEventHandler(this, new QuestInteractionEvent(questType));
            }
        }

        /// <summary>
        /// A death also counts toward the kill quests.
        /// </summary>
        public void EnemyDied(Vector3 position, Type enemyType)
        {
            if (EnemyDiedEventHandler != null)
            {
                // Death listeners run before the ENEMY_KILLED objective is raised, so they hear of
                // the kill before quest listeners do.
                EnemyDiedEventHandler(this, new EnemyDiedEvent(position, enemyType));
            }
            // Raised even when nobody listens for deaths.
            QuestObjectiveTriggered(QuestType.ENEMY_KILLED);
        }

        public void MissionCompleted(Quest quest)
        {
            if (MissionCompletedEventHandler != null)
            {
                MissionCompletedEventHandler(this, new MissionEvent(quest));
            }
        }

        public void PickupHappened(InteractionEvent interactionEvent)
        {
            if (PickupHappenedEventHandler != null)
            {
                PickupHappenedEventHandler(this, interactionEvent);
            }
        }

        public void TiltAreNowReady()
        {
            if (TiltReadyEventHandler != null)
            {
                TiltReadyEventHandler(this, EventArgs.Empty);
            }
        }

        public void TiltAreNotReadyAnymore()
        {
            if (TiltNotAvailableAnymoreEventHandler != null)
            {
                TiltNotAvailableAnymoreEventHandler(this, EventArgs.Empty);
            }
        }

        public void TiltUpAreNowReady()
        {
            if (TiltUpReadyEventHandler != null)
            {
                TiltUpReadyEventHandler(this, EventArgs.Empty);
            }
        }

        public void TiltUpAreNotReadyAnymore()
        {
            if (TiltUpNotAvailableAnymoreEventHandler != null)
            {
                TiltUpNotAvailableAnymoreEventHandler(this, EventArgs.Empty);
            }
        }
    }
}
