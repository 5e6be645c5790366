/*
 * When the scene starts, spawns one player prefab at this object's position. The prefab is chosen
 * from the character stored in the GameManager singleton.
 */
using Assets.Scripts.GlobalScripts;
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public GameObject JackLebeck;
    public GameObject AliciaLebeck;
    public GameObject SigmundVonLaunbjerg;

    // Use this for initialization
    void Start()
    {

        Characters currentCharacter = GameManager.Instance.CurrentCharacter;
        switch (currentCharacter)
        {
            case Characters.JACK_LEBECK:
                Instantiate(JackLebeck, transform.position, Quaternion.identity);
                break;
            case Characters.ALICIA_LEBECK:
                Instantiate(AliciaLebeck, transform.position, Quaternion.identity);
                break;
            case Characters.SIGMUND_VON_LAUNBJERG:
                Instantiate(SigmundVonLaunbjerg, transform.position, Quaternion.identity);
                break;
            // A character value without its own case falls back to the Jack prefab, so an
            // unmatched value still spawns a player.
            default:
                Instantiate(JackLebeck, transform.position, Quaternion.identity);
                break;
        }
    }
}
