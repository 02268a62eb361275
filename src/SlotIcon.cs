/*
 * Holds an icon type and caches its Image's sprite at Awake, so GetSprite keeps returning that
 * sprite even if the Image changes later.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotIcon : MonoBehaviour
{
    public SlotIconType type;

    private Sprite sprite;

    private void Awake()
    {
        sprite = GetComponent<Image>().sprite;
    }

    public Sprite GetSprite()
    {
        return sprite;
    }
}
