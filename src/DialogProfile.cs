/*
 * Serializable record pairing a speaker type with its portrait and displayed name.
 */
using UnityEngine;
using System;

[Serializable]
public class DialogProfile
{
    public DialogProfileType type;

    public Sprite portraitImage;

    public string name;
}
