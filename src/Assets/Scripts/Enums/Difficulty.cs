/*
 * Three difficulty levels, EASY through HARD, implicitly numbered from zero.
 */
using UnityEngine;

namespace Assets.Scripts.Enums
{
    public enum Difficulty
    {
        EASY,
        MEDIUM,
        HARD
    }
}
