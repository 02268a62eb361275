using UnityEngine;

/// <summary>
/// Sounds only the player makes.
/// </summary>
[System.Serializable]
public class PlayerSounds
{
    public AudioClip levelUp;
}
