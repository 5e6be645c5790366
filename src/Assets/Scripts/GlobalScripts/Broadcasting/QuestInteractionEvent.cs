using System;
using Assets.Scripts.Model;

namespace Assets.Scripts.GlobalScripts.Broadcasting
{
    /// <summary>
    /// Event data carrying the quest objective that was triggered.
    /// </summary>
    public class QuestInteractionEvent : EventArgs
    {
        public QuestInteractionEvent(QuestType questType)
        {
            QuestType = questType;
        }

        public QuestType QuestType { get; private set; }
    }
}
