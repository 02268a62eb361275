/*
 * Serialized pairing of a category type, its button icon and its items.
 */
using System;
using UnityEngine;

[Serializable]
public class JournalCategory
{
    public JournalCategoryType categoryType;
    public Sprite icon;
    public JournalCategoryItems items;
}
