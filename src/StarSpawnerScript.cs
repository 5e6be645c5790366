using UnityEngine;

/// <summary>
/// Used for spawning stars, that have n percent of spawning pr turn
/// 
/// This way the player will wait for stars, instead of coming into turn thinking he knows stars will be there.
/// </summary>
public class StarSpawnerScript : MonoBehaviour
{
    public GameObject Star;
    public static int StartChance = 20;
    public static int JumpInChance = 5;
    public static int Chance { get; set; }

    void Start ()
    {
        // Chance is static, so it carries over between spawners and scenes; zero means unset.
        if (Chance == 0)
        {
            Chance = StartChance; //0 is the symbol for not assigned. Mapping here is kind of hacky, but for simplicity it is good
        }
        // Values 0 to 99, so the starting chance of 20 is a 20% spawn chance, rising 5 points
        // after every spawner.
        if (Random.Range(0, 100) < Chance) //Some chance for stars to spawn
        {
            Instantiate(Star, transform.position, Quaternion.identity);
        }
        Chance += JumpInChance; //Small increment to chance
    }
}
