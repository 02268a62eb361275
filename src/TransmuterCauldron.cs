/*
 * A town interactable that animates the Transmuter window's work. While the player interacts they
 * hold a spoon, and the chosen equipment appears on the Equipment child sprite. Transmute drops
 * each recipe ingredient in turn, then swaps the equipment sprite for the result. The cauldron's
 * animator and the player's animations are paced together through triggers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransmuterCauldron : TownInteractable
{
    public Sprite spoonSprite;

    public GameObject transmuteParticles;
    public GameObject addIngredientParticles;

    private SpriteRenderer equipmentSpriteRenderer;
    private SpriteRenderer ingredientSpriteRenderer;

    protected override void Awake()
    {
        base.Awake();

        FindWindow<Transmuter>();

        // Both renderers come from the named Equipment and Ingredient children, looked up once
        // here.
        equipmentSpriteRenderer = transform.Find("Equipment").GetComponent<SpriteRenderer>();
        ingredientSpriteRenderer = transform.Find("Ingredient").GetComponent<SpriteRenderer>();
    }

    protected override IEnumerator EnterInteract(Player player)
    {
        player.SetHeldObject(spoonSprite);

        animator.SetBool("PlayerInteracting", true);
        yield return StartCoroutine(player.WaitForAnimation("CauldronEnter", CharacterAnimationLayer.TransmuterCauldron));
    }

    protected override IEnumerator ExitInteract(Player player)
    {
        animator.SetBool("PlayerInteracting", false);
        yield return StartCoroutine(player.WaitForAnimation("CauldronExit", CharacterAnimationLayer.TransmuterCauldron));
    }

    public void SetEquipment(Equipment equipment)
    {
        player.TriggerAnimation("CauldronPlaceEquipment");

        // A null equipment hides the sprite object and leaves its previous sprite assigned.
        equipmentSpriteRenderer.gameObject.SetActive(equipment != null);

        if (equipment != null)
        {
            equipmentSpriteRenderer.sprite = equipment.ActiveSprite;
        }
    }

    public IEnumerator Transmute(Item[] recipe, Sprite newEquipmentSprite)
    {
        // Ingredients go in one after another, each waiting for its own add animation; an empty
        // recipe goes straight to the transmute.
        foreach (var ingredient in recipe)
        {
            yield return StartCoroutine(AddIngredient(ingredient.sprite));
        }

        player.TriggerAnimation("CauldronTransmute");
        yield return StartCoroutine(animator.WaitForTrigger("TransmuteStart", 1));

        // The result sprite changes after TransmuteStart fires and before TransmuteEnd is awaited,
        // so it swaps partway through the animation.
        equipmentSpriteRenderer.sprite = newEquipmentSprite;

        yield return StartCoroutine(animator.WaitForTrigger("TransmuteEnd", 1));
    }

    private IEnumerator AddIngredient(Sprite sprite)
    {
        // The sprite is set before the animation starts, so the dropped ingredient already shows
        // the right item.
        ingredientSpriteRenderer.sprite = sprite;

        player.TriggerAnimation("CauldronAddIngredient");
        yield return StartCoroutine(animator.WaitForTrigger("AddIngredient"));
        // Particles spawn only after the AddIngredient trigger and are parented to the cauldron.
        Instantiate(addIngredientParticles, transform);
    }

    public void SpawnTransmuteParticles()
    {
        Instantiate(transmuteParticles, transform);
    }

}
