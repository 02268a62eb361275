/*
 * An area-of-effect collider that starts its "Explode" animation when it spawns and shrinks its
 * point light's range along with lifeSpan's Percent. It damages blocks less the farther they are
 * from its centre. Unless ignoreLineOfSight is set, a character is hit only when a linecast toward
 * it finds nothing on the layers left in the mask.
 */
using UnityEngine;

public class AbilityObjectAreaOfEffect : AbilityObjectCollider {

    public bool ignoreLineOfSight;
    // percentage
    public float lightRange;

    private Light pointLight;
    private int layerMask;

    private const float AreaOfEffectRadius = 3f;

    protected override void Awake() {
        base.Awake();
        pointLight = transform.Find("Point light").GetComponent<Light>();
        animator.SetTrigger("Explode");
        layerMask = GetLayerMask();
    }

    protected override void Update() {
        base.Update();
        // Example: a lightRange of 5 at a Percent of 0.5 gives a range of 2.5.
        pointLight.range = lightRange * lifeSpan.Percent;
    }

    protected override bool HasLineOfSightWith(GameObject gameObject) {
        return ignoreLineOfSight || !Physics2D.Linecast(transform.position, gameObject.transform.position, layerMask);
    }

    protected override bool CollideWithBlock(Block block) {
        block.Impact(GetBlockImpactAmount(block));
        return true;
    }

    private int GetBlockImpactAmount(Block block) {
        // chance to destroy lessens as the block gets further from the middle of the AOE
        float distance = Vector2.Distance(transform.position, block.transform.position);
        float chance = 1 - distance / AreaOfEffectRadius;
        // Example: with a BlockValue of 4, a block 1.5 away gives a chance of 0.5 and an impact of
        // 2. At a distance of 3 or more the chance is zero or negative, and Max still gives 1.
        return Mathf.Max(1, Mathf.CeilToInt(BlockValue * chance));
    }

    private int GetLayerMask() {
        // The complement makes the mask cover every layer except the listed ones, so only the
        // remaining layers block sight.
        return ~(GameLayer.Ability.GetMask() + GameLayer.Interactable.GetMask() + GameLayer.Debris.GetMask() +
            GameLayer.Character.GetMask() + GameLayer.IgnoreRaycast.GetMask() + GameLayer.UI.GetMask() + GameLayer.Item.GetMask() +
            GameLayer.ItemOnly.GetMask() + GameLayer.CharacterOnly.GetMask());
    }

}
