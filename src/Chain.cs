/*
 * Builds a hanging chain in Awake. It instantiates linkCount links in a straight line from this
 * object along spawnDirection, or downward for Direction.None, spacing them linkLength apart and
 * cycling through the link prefabs. Each link gets a HingeJoint2D joined to the previous link, or
 * to this object's Rigidbody2D for the first link. Mass and gravity scale are applied to each
 * link, so every prefab needs a Rigidbody2D. An empty prefab array builds nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chain : MonoBehaviour
{
    public int linkCount;
    public float linkLength, anchorOffset, linkMass, gravityScale;
    public Direction spawnDirection;
    public GameObject[] linkGameObjects;

    private int currentLinkIndex;
    private List<GameObject> links;

    private void Awake()
    {
        if (linkGameObjects.Length == 0)
        {
            return;
        }

        links = new List<GameObject>();

        for (int i = 0; i < linkCount; i++)
        {
            // With linkLength 0.5 and a downward chain, link i sits 0.5 × i units below this
            // object.
            GameObject link = Instantiate(GetLink(), GetLinkPosition(i), Quaternion.identity, transform);
            link.AddComponent<HingeJoint2D>();

            Rigidbody2D linkRigidbody = link.GetComponent<Rigidbody2D>();
            linkRigidbody.mass = linkMass;
            linkRigidbody.gravityScale = gravityScale;

            HingeJoint2D linkHingeJoint = link.GetComponent<HingeJoint2D>();
            linkHingeJoint.connectedBody = GetLinkConnectedBody(i);
            // Each hinge sits on the link's side facing back toward the anchor, at anchorOffset
            // from its centre; Direction.None lays the chain downward, as in GetLinkPosition.
            linkHingeJoint.anchor = (spawnDirection == Direction.None ? Direction.Down : spawnDirection).Opposite().ToVector() * anchorOffset;

            links.Add(link);
        }
    }

    /// <summary>
    /// Cycles through the prefabs in order; with three prefabs, the links use 0, 1, 2, 0, 1, and so
    /// on.
    /// </summary>
    private GameObject GetLink()
    {
        GameObject link = linkGameObjects[currentLinkIndex];
        currentLinkIndex++;

        if (currentLinkIndex >= linkGameObjects.Length)
        {
            currentLinkIndex = 0;
        }

        return link;
    }

    private Vector3 GetLinkPosition(int linkNumber)
    {
        Vector3 spawnVector = spawnDirection == Direction.None ? Vector3.down : (Vector3)spawnDirection.ToVector();
        return transform.position + (spawnVector * (linkNumber * linkLength));
    }

    /// <summary>
    /// Links are added in order, so for linkNumber 1 or more the previous link already exists; link
    /// 0 attaches to this object.
    /// </summary>
    private Rigidbody2D GetLinkConnectedBody(int linkNumber)
    {
        if (linkNumber > 0 && links.Count > linkNumber - 1)
        {
            return links[linkNumber - 1].GetComponent<Rigidbody2D>();
        }
        else
        {
            return GetComponent<Rigidbody2D>();
        }
    }
}
