/*
 * On the first entry by a collider tagged Player, broadcasts a quest event, plays the door sound
 * and asks GameManager to change level after 0.5. _openDoor then blocks repeat entries and makes
 * Update fade the sprite.
 */
using Assets.Scripts.GlobalScripts;
using Assets.Scripts.GlobalScripts.Broadcasting;
using Assets.Scripts.Model;
using UnityEngine;

public class NextLevelDoorScript : MonoBehaviour
{
    private SpriteRenderer _renderer;
    private bool _openDoor;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player" && !_openDoor)
        {
            Broadcaster.Instance.QuestObjectiveTriggered(QuestType.SECRET_DOOR_ENTERED);
            _openDoor = true;
            AudioManager.Instance.Play("OpenDoor", 1);
            GameManager.Instance.GoToOtherLevel(0.5f);
        }
    }

    void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (_openDoor)
        {
            // Alpha drops by 0.1 every frame, so a fully opaque sprite becomes transparent after
            // 10 frames, whatever the frame time.
            _renderer.color = new Color(1f, 1f, 1f, _renderer.color.a - 0.1f);
        }
    }
}
