/*
 * A part set whose children, named after BodyPart values, supply the pieces; GetBodyPart returns
 * null when no child has the name.
 */
using UnityEngine;

public class CharacterBodyParts : MonoBehaviour
{
    public GameObject onHitDebris;
    public DebrisSpawnerBase deathDebris;

    public GameObject GetBodyPart(BodyPart bodyPart)
    {
        var child = transform.Find(bodyPart.ToString());
        return child != null ? child.gameObject : null;
    }
}
