/*
 * A destructible plant with a rarity and an element. SetType fixes its sprite, impact effect and
 * health, hits trigger an animation, and drops are restricted to its own element. Its sprite sits
 * on a child named Sprite, which GetSpriteRenderer supplies to Block.Awake.
 */
using UnityEngine;

public class PlantBlock : RarityBlock
{
    public RandomFloatRange idleSpeed;
    
    private Animator animator;
	private Element element;

    protected override void Awake()
    {
        base.Awake();
        animator = GetComponent<Animator>();
        // Each plant gets its own idle playback speed from the range, so neighbouring plants don't
        // animate in step.
        animator.SetFloat("IdleSpeed", idleSpeed.Next());
    }

	public void SetType(Rarity rarity, Element element, Sprite sprite, GameObject impactEffect)
    {
        this.rarity = rarity;
        this.element = element;
        this.impactEffect = impactEffect;
        // Health grows with rarity: a rarity with numeric value 0 gets 1 health, and value 2 gets
        // 3.
        SetHealth((int)rarity + 1);
        spriteRenderer.sprite = sprite;
    }

    public override ItemSpawnType GetItemSpawnType()
    {
        switch (rarity)
        {
            case Rarity.Good: return ItemSpawnType.PlantBlockGood;
            case Rarity.Rare: return ItemSpawnType.PlantBlockRare;
            case Rarity.Epic: return ItemSpawnType.PlantBlockEpic;
            case Rarity.Legendary: return ItemSpawnType.PlantBlockLegendary;
            case Rarity.Artifact: return ItemSpawnType.PlantBlockArtifact;
            default: return ItemSpawnType.PlantBlockCommon;
        }
    }

    public override void ModifySpawnParameters(ItemSpawnerParameters parameters)
    {
        parameters.elementChooser.SetChanceModifiers(GetElementProbabilityChooser(element));
    }

    public override void Impact(int amount)
    {
        base.Impact(amount);
        animator.SetTrigger("Hit");
    }

    protected override SpriteRenderer GetSpriteRenderer()
    {
        return transform.Find("Sprite").GetComponent<SpriteRenderer>();
    }
}
