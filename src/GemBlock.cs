/*
 * A gem block whose element decides its drops: it reports the GemBlock spawn type and narrows the
 * spawner's element choice to its own element. SetRotation also records the direction, including
 * any random rotation Block.Awake applies.
 */
using UnityEngine;

public class GemBlock : ItemSpawnBlock
{
    public Element element;
    public Direction direction;

    public override ItemSpawnType GetItemSpawnType()
    {
        return ItemSpawnType.GemBlock;
    }

    public override void ModifySpawnParameters(ItemSpawnerParameters parameters)
    {
        parameters.elementChooser.SetChanceModifiers(GetElementProbabilityChooser(element));
    }

    public void SetType(Element element, Sprite sprite, GameObject destroyEffect)
    {
        this.element = element;
        this.destroyEffect = destroyEffect;
        GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public override void SetRotation(Direction direction)
    {
        this.direction = direction;
        base.SetRotation(direction);
    }
}
