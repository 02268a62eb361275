/*
 * Groups the random sound sets and single clips a character plays, as a serializable class that
 * Unity's inspector can edit.
 */
using UnityEngine;
[System.Serializable]
public class CharacterSounds
{
    public RandomAudioClipCollection jump, drop, dash, ability, crit,damage, invincible, instantKill, shielded, reflect, dodge, slam;
    public AudioClip slamStart, slide, respawn;
}
