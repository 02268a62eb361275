/*
 * Pickup toast for one item: it shows the item's sprite, a glow tinted by rarity, and a running
 * "+N" total. Each pickup spawns a child sub-notification, restarts the display timer, adds to the
 * total and clears the fading flag. Once the timer completes, Update fires the "FadeAway" trigger
 * a single time. A pickup that arrives within spawnDelay of the previous one counts as crowded.
 * Its sub-notification is then randomly offset, shrunk and sped up in proportion to how crowded it
 * is.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCollectionNotification : ItemCollectionSubNotification
{
    public ItemCollectionSubNotification itemCollectionSubNotification;

    public Cooldown displayTime;

    public float spawnDelay;
    [Range(0, 1)]
    public float spawnSizeScalar;
    [Range(0, 10)]
    public float spawnSpeedScalar;
    public RandomFloatRange spawnOffsetScalar;

    public RarityColor[] rarityColors;

    private Image glow;
    private Image image;

    private Item item;

    private bool destroying;

    private float timeSinceLastSpawn;

    protected override void Awake()
    {
        base.Awake();

        Transform itemIcon = transform.Find("ItemIcon");
        glow = itemIcon.Find("Glow").GetComponent<Image>();
        image = itemIcon.Find("Image").GetComponent<Image>();

        // Starting at spawnDelay makes the first spawn uncrowded, with a crowding scalar of 0.
        timeSinceLastSpawn = spawnDelay;
    }

    private void Update()
    {
        displayTime.Update(1);

        timeSinceLastSpawn += Time.deltaTime;

        if (displayTime.IsComplete && !destroying)
        {
            destroying = true;

            animator.SetTrigger("FadeAway");
        }
    }

    public void SetItem(Item item, int stackCount)
    {
        this.item = item;

        SetImage(item.sprite);
        glow.color = GetRarityColor(item.rarity);

        // This must come after the item is assigned, because spawning reads item.stackable.
        SpawnSubNotification(stackCount);
        displayTime.Trigger();
    }

    public bool IsSameType(Item item)
    {
        return this.item.CanStack(item, true);
    }

    public void SpawnSubNotification(int stackCount)
    {
        ItemCollectionSubNotification itemCollectionSubNotificationComponent =
            Instantiate(itemCollectionSubNotification, TextTransform);
        itemCollectionSubNotificationComponent.SetOffsetScaleAndSpeed(
            spawnOffsetScalar.Next() * SpawnCrowdingScalar,
            SpawnSpeed,
            SpawnScale);
        itemCollectionSubNotificationComponent.SetStackCount(stackCount);

        // The shown total accumulates; for example, a total of 3 plus a pickup of 2 becomes "+5".
        SetStackCount(this.stackCount + stackCount);
        SetTextVisible(item.stackable);

        animator.SetTrigger("Pop");

        timeSinceLastSpawn = 0;

        displayTime.Trigger();

        destroying = false;
    }

    private void SetImage(Sprite sprite)
    {
        image.sprite = sprite;
    }

    private Color GetRarityColor(Rarity rarity)
    {
        foreach (RarityColor rarityColor in rarityColors)
        {
            if (rarityColor.rarity == rarity)
            {
                return rarityColor.color;
            }
        }

        // Any rarity missing from rarityColors falls back to white.
        return Color.white;
    }

    private float SpawnCrowdingScalar
    {
        get
        {
            // Falls linearly from 1 at the moment of a spawn to 0 once spawnDelay has passed. For
            // example, spawnDelay 0.5 with 0.1 s since the last spawn gives (0.5 − 0.1) / 0.5 =
            // 0.8. A non-positive spawnDelay disables crowding.
            return spawnDelay > 0 ? Mathf.Max(0, (spawnDelay - timeSinceLastSpawn) / spawnDelay) : 0;
        }
    }

    private Vector3 SpawnScale
    {
        get
        {
            // With spawnSizeScalar 0.5 and crowding 0.8, scale = 1 − 0.5 × 0.8 = 0.6; with no
            // crowding, scale is 1.
            float scale = 1 - (1 - spawnSizeScalar) * (SpawnCrowdingScalar);
            return new Vector3(scale, scale, scale);
        }
    }

    private float SpawnSpeed
    {
        get
        {
            // With spawnSpeedScalar 2 and crowding 0.8, speed = 1 + 1.6 = 2.6.
            return 1 + spawnSpeedScalar * SpawnCrowdingScalar;
        }
    }
}
