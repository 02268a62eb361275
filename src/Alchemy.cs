/*
 * Runs the alchemy table window, where the player learns potion ranks by spending recipe items and
 * crafts learned ranks with minerals and aether. A crafted potion is drunk at once and adds skill.
 * Picking a potion and then a rank puts the bottom panel in Learn or Craft mode. Skill and learned
 * ranks are loaded in Awake and written back by SaveToMemoryCard. While the window is open,
 * inventory changes re-run the rank selection so the recipe panels stay current. Costs, skill
 * gains and skill thresholds grow as powers of two of the rank's numeric value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Alchemy : InteractableWindow<AlchemyTable>
{
	public int skillRequiredScalar;
	public int mineralRequiredScalar;
	public int aetherRequiredScalar;
	public AlchemyPotionEntry alchemyPotionEntry;
	public AlchemyPotion[] potions;

	/// <summary>
	/// The skill cap is the requirement computed for maxAlchemyPotionRank.
	/// </summary>
	const AlchemyPotionRank minAlchemyPotionRank = AlchemyPotionRank.Rank1;
	const AlchemyPotionRank maxAlchemyPotionRank = AlchemyPotionRank.Rank5;

	ProgressBarText skillProgressBar;
	Transform potionScrollViewContent;
	AlchemyPotionInfo potionInfo;
	AlchemyRecipePanel learnPanel;
	AlchemyRecipeConfirmationPanel craftPanel;
	AlchemyPotion selectedPotion;
	AlchemyPotionRank selectedPotionRank;
	/// <summary>
	/// Learned ranks per potion, matched by potion name; LoadFromMemoryCard replaces it with the
	/// saved list.
	/// </summary>
	List<AlchemyPotionStatus> potionStatuses = new List<AlchemyPotionStatus>();
	List<AlchemyPotionEntry> potionEntries;
	Player player;

	int skill;

	protected override void Awake()
	{
		base.Awake();

		var middlePanel = windowPanel.Find("MiddlePanel");
		var bottomPanel = windowPanel.Find("BottomPanel");
		skillProgressBar = middlePanel.Find("SkillProgressBar").GetComponent<ProgressBarText>();
		potionScrollViewContent = middlePanel.Find("PotionScrollView").Find("Viewport").Find("Content");
		potionInfo = bottomPanel.Find("AlchemyPotionInfo").GetComponent<AlchemyPotionInfo>();
		learnPanel = bottomPanel.Find("LearnPanel").GetComponent<AlchemyRecipePanel>();
		craftPanel = bottomPanel.Find("CraftPanel").GetComponent<AlchemyRecipeConfirmationPanel>();

		player = FindObjectOfType<Player>();

		// Loading comes before the entries are built, so each entry can show its learned percent.
		LoadFromMemoryCard();
		InstantiatePotionEntries();
		// Adding zero only draws the progress bar from the loaded skill.
		IncrementSkillValue(0);
		potionInfo.OnRankButtonClicked(PotionRankButtonClicked);
		learnPanel.OnClicked(LearnPotionButtonClicked);
		craftPanel.OnClicked(() => StartCoroutine(CraftPotionButtonClicked()));
	}

	public override void SetOpen(bool visible = true)
	{
		base.SetOpen(visible);

		if (visible)
		{
			if (selectedPotion == null)
			{
				// The first potion is selected on the first open only; later opens keep the
				// previous choice.
				SetSelectedPotion(potions[0]);
			}
			player.OnInventoryChange(OnPlayerInventoryChange);
			// Calling it once here fills the panels now instead of at the next inventory change.
			OnPlayerInventoryChange();
		}
		else
		{
			player.UnhookOnInventoryChange(OnPlayerInventoryChange);
		}
	}

	void OnPlayerInventoryChange()
	{
		// Re-selects the current rank so the mode and recipe panels are rebuilt against the new
		// inventory.
		PotionRankButtonClicked(selectedPotionRank);
	}

	void ClearPotionEntries()
	{
		foreach (Transform child in potionScrollViewContent)
		{
			Destroy(child.gameObject);
		}
		if (potionEntries != null)
		{
			potionEntries.Clear();
		}
	}

	void InstantiatePotionEntries()
	{
		ClearPotionEntries();
		potionEntries = new List<AlchemyPotionEntry>();
		foreach (var potion in potions)
		{
			var potionStatus = GetPotionStatus(potion);
			var entry = Instantiate(alchemyPotionEntry, potionScrollViewContent);
			entry.SetPotion(potion);
			entry.OnClicked(SetSelectedPotion);
			if (potionStatus != null)
			{
				entry.SetLearnedPercent(potionStatus.GetLearnedPercent());
			}
			potionEntries.Add(entry);
		}
	}

	void SetSelectedPotion(AlchemyPotion alchemyPotion)
	{
		selectedPotion = alchemyPotion;
		craftPanel.CancelConfirmation();
		potionInfo.SetPotion(alchemyPotion, GetPotionStatus(alchemyPotion));
		foreach (var potionEntry in potionEntries)
		{
			potionEntry.SetHighlighted(potionEntry.Matches(alchemyPotion));
		}
	}

	/// <summary>
	/// A learned rank opens Craft mode. An unlearned rank opens Learn mode, and above the minimum
	/// rank it needs the previous rank learned and enough skill. Otherwise the missing requirements
	/// are shown and no recipe is set.
	/// </summary>
	void PotionRankButtonClicked(AlchemyPotionRank alchemyPotionRank)
	{
		selectedPotionRank = alchemyPotionRank;
		potionInfo.SelectRankButton(alchemyPotionRank);
		potionInfo.UpdateDescription(selectedPotion, alchemyPotionRank);
		if (HasLearnedAlchemyPotionRank(selectedPotion, alchemyPotionRank))
		{
			SetWindowMode(AlchemyWindowMode.Craft);
			craftPanel.CancelConfirmation();
			craftPanel.SetRecipe(GetAlchemyCraftRecipe(selectedPotion, alchemyPotionRank), player);
		}
		else
		{
			SetWindowMode(AlchemyWindowMode.Learn);

			var hasSkillRequired = HasSkillRequired(selectedPotionRank);
			var hasPreviousUpgradeLearned = HasLearnedAlchemyPotionRank(selectedPotion, alchemyPotionRank.PreviousRank());
			if (alchemyPotionRank > minAlchemyPotionRank)
			{
				if (!hasPreviousUpgradeLearned || !hasSkillRequired)
				{
					// If both are missing, for example, the text names the previous rank's numeral
					// on one line and the required skill on the next.
					var warning = string.Format("{0}{1}",
						hasPreviousUpgradeLearned ? string.Empty : $"Requires Rank {alchemyPotionRank.PreviousRank().GetRomanNumeralString()}\n",
						hasSkillRequired ? string.Empty : $"Requires {GetRequiredSkillValue(alchemyPotionRank)} skill");
					learnPanel.ShowMessagePanel(true, warning);
					return;
				}
			}

			learnPanel.ShowMessagePanel(false, null);
			learnPanel.SetRecipe(GetAlchemyLearnRecipe(alchemyPotionRank), player);
		}
	}

	void LearnPotionButtonClicked()
	{
		Debug.Log($"Learn Potion {selectedPotion}: {selectedPotionRank}");
		player.RemoveFromInventory(GetAlchemyLearnRecipe(selectedPotionRank));
		AlchemyPotionStatus potionStatus = null;
		// Matches by name; if several statuses share a name, the last one wins.
		foreach (var status in potionStatuses)
		{
			if (status.potionName == selectedPotion.name)
			{
				potionStatus = status;
			}
		}
		if (potionStatus == null)
		{
			potionStatus = new AlchemyPotionStatus(selectedPotion.name);
			potionStatuses.Add(potionStatus);
		}
		potionStatus.LearnRank(selectedPotionRank);
		potionInfo.SetLearnedRankButtons(potionStatus);
		foreach (var entry in potionEntries)
		{
			if (entry.AlchemyPotion.name == selectedPotion.name)
			{
				entry.SetLearnedPercent(potionStatus.GetLearnedPercent());
				break;
			}
		}
		SetWindowMode(AlchemyWindowMode.Craft);
		// Returns the view to the minimum rank, whichever rank was just learned.
		PotionRankButtonClicked(minAlchemyPotionRank);
	}

	IEnumerator CraftPotionButtonClicked()
	{
		string potionName = player.effects.GetActivePotionName(selectedPotion.element);
		// An empty name means no active potion of this element; otherwise the player is asked to
		// confirm replacing it.
		bool playerHasSameElementPotion = potionName != string.Empty;
		if (playerHasSameElementPotion)
		{
			craftPanel.SetElement(selectedPotion.element);
			yield return StartCoroutine(craftPanel.ConfirmSelection($"{selectedPotion.name} will replace {potionName}. Are you sure?"));
		}
		// Crafting goes ahead when there is no conflict or the replacement was confirmed.
		if ((playerHasSameElementPotion && craftPanel.Confirmed) || !playerHasSameElementPotion)
		{
			Debug.Log($"Craft Potion {selectedPotion}: {selectedPotionRank}");
			player.RemoveFromInventory(GetAlchemyCraftRecipe(selectedPotion, selectedPotionRank));
			IncrementSkillValue(GetGrantedSkillValue(selectedPotionRank));
			player.DrinkPotion(selectedPotion, selectedPotionRank);
			player.TriggerAnimation("AlchemyTableDrinkPotion");
			player.SetHeldObject(selectedPotion.icon, false);
		}
	}

	void SetWindowMode(AlchemyWindowMode alchemyWindowMode)
	{
		learnPanel.gameObject.SetActive(alchemyWindowMode == AlchemyWindowMode.Learn);
		craftPanel.gameObject.SetActive(alchemyWindowMode == AlchemyWindowMode.Craft);
	}

	AlchemyPotionStatus GetPotionStatus(AlchemyPotion alchemyPotion)
	{
		if (alchemyPotion != null && potionStatuses != null)
		{
			foreach (var potionStatus in potionStatuses)
			{
				if (potionStatus.potionName == alchemyPotion.name)
				{
					return potionStatus;
				}
			}
		}
		return null;
	}

	bool HasLearnedAlchemyPotionRank(AlchemyPotion alchemyPotion, AlchemyPotionRank alchemyPotionRank)
	{
		var potionStatus = GetPotionStatus(alchemyPotion);
		return potionStatus != null && potionStatus.HasLearnedRank(alchemyPotionRank);
	}

	Item[] GetAlchemyLearnRecipe(AlchemyPotionRank alchemyPotionRank)
	{
		var alchemyRecipe = RecipeFactory.GetRecipe(RecipeType.Alchemy);
		alchemyRecipe.stackCount = GetAlchemyRecipeLearnCost(alchemyPotionRank);
		return new Item[]
		{
			alchemyRecipe
		};
	}

	Item[] GetAlchemyCraftRecipe(AlchemyPotion alchemyPotion, AlchemyPotionRank alchemyPotionRank)
	{
		var mineral = MineralFactory.GetMineral(alchemyPotionRank.ToRarity());
		var aether = AetherFactory.GetAether(alchemyPotion.element);
		mineral.stackCount = mineralRequiredScalar;
		// The mineral count is fixed and its rarity follows the rank; aether is 2^((int)rank + 1)
		// × aetherRequiredScalar, so (int)rank 1 with a scalar of 5 needs 20.
		aether.stackCount = (int)(Mathf.Pow(2, (int)alchemyPotionRank + 1) * aetherRequiredScalar);

		return new Item[]
		{
			mineral,
			aether
		};
	}

	int GetAlchemyRecipeLearnCost(AlchemyPotionRank alchemyPotionRank)
	{
		// Learning costs 2^(int)rank recipe items, so (int)rank 2 costs 4.
		return (int)Mathf.Pow(2, (int)alchemyPotionRank);
	}

	int GetGrantedSkillValue(AlchemyPotionRank alchemyPotionRank)
	{
		return (int)Mathf.Pow(2, (int)alchemyPotionRank);
	}

	/// <summary>
	/// The requirement builds on itself: required(r) = required(previous) + granted(previous) ×
	/// skillRequiredScalar, and the minimum rank needs 0. If Rank1's numeric value is 0 and the
	/// scalar is 10, Rank2 needs 10 and Rank3 needs 10 + 20 = 30.
	/// </summary>
	int GetRequiredSkillValue(AlchemyPotionRank alchemyPotionRank)
	{
		if (alchemyPotionRank > minAlchemyPotionRank)
		{
			return GetRequiredSkillValue(alchemyPotionRank.PreviousRank()) +
				GetGrantedSkillValue(alchemyPotionRank.PreviousRank()) * skillRequiredScalar;
		}
		return 0;
	}

	void IncrementSkillValue(int amount)
	{
		var maxSkill = GetRequiredSkillValue(maxAlchemyPotionRank);
		// At the cap, gains are ignored and the bar shows the cap; an overshoot is clamped to the
		// cap.
		if (skill <= maxSkill)
		{
			skill += amount;
			if (skill > maxSkill)
			{
				skill = maxSkill;
			}
			skillProgressBar.SetPercent((float)skill / maxSkill);
			skillProgressBar.SetText($"Skill {skill}/{maxSkill}");
		}
	}

	bool HasSkillRequired(AlchemyPotionRank alchemyPotionRank)
	{
		return skill >= GetRequiredSkillValue(alchemyPotionRank);
	}

	public void LoadFromMemoryCard()
	{
		// Without a loaded character, skill stays at 0 and the empty status list is kept.
		if (MemoryCard.LoadedCharacter != null)
		{
			skill = MemoryCard.LoadedCharacter.alchemySkill;
			potionStatuses = MemoryCard.LoadedCharacter.potionStatuses;
		}
	}

	public void SaveToMemoryCard()
	{
		if (MemoryCard.LoadedCharacter != null)
		{
			MemoryCard.LoadedCharacter.alchemySkill = skill;
			MemoryCard.LoadedCharacter.potionStatuses = potionStatuses;
		}
	}
}
