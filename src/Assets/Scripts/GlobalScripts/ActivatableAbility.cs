using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.GlobalScripts
{
    /// <summary>
    /// A button the player can tap during a run: its label, its icon, what it does and how many
    /// uses are left.
    /// </summary>
    public class ActivatableAbility
    {
        public string Text { get; set; }
        public Sprite ImageIcon { get; set; }
        public UnityAction Action { get; set; }
        public int Charges { get; set; }
    }
}
