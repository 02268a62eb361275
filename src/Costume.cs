/*
 * A costume: its sprite, its rarity and its save data. The sprite is not serialized. LoadSprite
 * gets it back by the stored sprite name, and the locked state lives in the save data.
 */
using UnityEngine;

[System.Serializable]
public class Costume
{
	[System.NonSerialized]
	public Sprite sprite;
	public Rarity rarity;
	public CostumeSaveData saveData;

	public Costume( Sprite sprite, Rarity rarity, bool locked = true )
	{
		this.sprite = sprite;
		this.rarity = rarity;

		// The sprite must not be null here, because its name is read to build the save data.
		saveData = new CostumeSaveData( sprite.name, locked );
	}

	public bool Locked
	{
		get
		{
			return saveData.locked;
		}

		set
		{
			saveData.locked = value;
		}
	}

	public void LoadSprite()
	{
		sprite = CostumeFactory.GetSprite( saveData.spriteName );
	}

	public bool IsMatch( CostumeSaveData saveData )
	{
		return this.saveData.IsMatch( saveData );
	}
}
