/*
 * Unlock record for one costume, identified by sprite name alone; IsMatch ignores the locked flag.
 */
using System;

[Serializable]
public class CostumeSaveData
{
	public bool locked;

	public string spriteName;

	public CostumeSaveData(string spriteName, bool locked = true)
	{
		this.locked = locked;
		this.spriteName = spriteName;
	}

	public bool IsMatch(CostumeSaveData costumeSaveData)
	{
		return spriteName == costumeSaveData.spriteName;
	}
}
