/*
 * Comparison panel that adds one coloured text entry for each value whose size reaches
 * minEntryValue and counts them, so the caller can drop a panel that got none.
 */
using UnityEngine;

public class EquipmentComparerPanel : MonoBehaviour
{
	public EquipmentComparerEntry entry;

	public Color positiveColor;

	public Color negativeColor;

	public float minEntryValue;

	private int entryCount;

	public void TryAddEntry(float value, string label)
	{
		if (Mathf.Abs(value) >= minEntryValue)
		{
			EquipmentComparerEntry comparerEntry = Object.Instantiate(entry, base.transform).GetComponent<EquipmentComparerEntry>();
			comparerEntry.SetText(GetEntryText(value, label));
			comparerEntry.SetColor(GetEntryColor(value));
			entryCount++;
		}
	}

	public bool HasEntries
	{
		get
		{
			return entryCount > 0;
		}
	}

	private string GetEntryText(float value, string label)
	{
		string sign = ((value > 0f) ? "+" : "");
		// Only positives get a plus sign, since negatives format with their own minus; "0.#"
		// rounds to one decimal, so 2.46 gives "+2.5 Damage" and -3 gives "-3 Damage".
		return string.Format("{0}{1} {2}", sign, value.ToString("0.#"), label);
	}

	private Color GetEntryColor(float value)
	{
		// Zero, possible only when minEntryValue is zero, gets the negative colour.
		if (value > 0f)
		{
			return positiveColor;
		}
		return negativeColor;
	}
}
