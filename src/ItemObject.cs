/*
 * A dropped item in the world that a player can collect. SetItem shows the item sprite on up to
 * three renderers, depending on stack size, and pickup is refused while the dormant cooldown runs.
 * When a player's collector trigger touches it and the player accepts the item, physics switches
 * to a homing flight toward the player that shrinks it as it closes in. Once close enough, it
 * plays effects and destroys itself. Hovering the mouse shows the item tooltip after the cursor's
 * delay.
 */
using System.Collections;
using UnityEngine;

public class ItemObject : MonoBehaviour {
    public Rigidbody2D Rigidbody2D { get; private set; }

    public Item item;
    public float collectDrag;
    public float collectSpeed;
    public float collectDistance;
    public float collectStartDistance;
    public float collectMaxScale;
    public RandomFloatRange collectPop;
    public RandomFloatRange collectTorque;
    public bool generateCollider;
    public Cooldown dormantCooldown;
    public GameObject pickupEffect;
    public GameObject collectEffect;
    public RandomAudioClipCollection spawnSound;
    public RandomAudioClipCollection collectStartSound;
    public RandomAudioClipCollection collectEndSound;

    private bool collecting = false;
    private Transform target;
    private SpriteRenderer[] spriteRenderers;

    private Coroutine ShowItemObjectTooltipCoroutine;

    void Awake() {
        Rigidbody2D = GetComponent<Rigidbody2D>();
        // Renderer i is shown only when stackCount exceeds i (see SetSprite). Child renderers that
        // are absent stay null and are skipped.
        spriteRenderers = new SpriteRenderer[3];
        spriteRenderers[0] = GetComponent<SpriteRenderer>();
        spriteRenderers[1] = FindSubSpriteRenderer("SubSprite1");
        spriteRenderers[2] = FindSubSpriteRenderer("SubSprite2");
    }

    void Update() {
        dormantCooldown.Update(1f);
    }

    void FixedUpdate() {
        if (collecting) {
            float distance = Vector3.Distance(target.position, transform.position);
            // Scale falls linearly with distance and is capped at collectMaxScale. With
            // collectStartDistance 3 and collectDistance 0.5, a distance of 1.75 gives 1.25 / 2.5
            // = 0.5, and the scale reaches 0 at collectDistance.
            float scale = Mathf.Min((distance - collectDistance) / (collectStartDistance - collectDistance), collectMaxScale);
            transform.localScale = new Vector3(scale, scale, 1f);
            Rigidbody2D.AddForce(Vector3.Normalize(target.position - transform.position) * collectSpeed);

            // Collection ends once the item is within collectDistance. Clearing the flag first
            // keeps later physics steps from running this block again before the object is
            // destroyed.
            if (distance < collectDistance) {
                collecting = false;
                if (collectEffect != null) {
                    Instantiate(collectEffect, target.position, Quaternion.identity);
                }
                AudioSourceManager.Instance.PlaySound(collectEndSound.GetAudioClip(), transform.position);
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collider) {
        if (Player.IsMyItemCollector(collider)) {
            // The collector collider sits on a child of the player, so Player is read from its
            // parent.
            TryCollect(collider.transform.parent.GetComponent<Player>());
        }
    }

    public void TryCollect(Player player) {
        // The item only flies to the player after TryPickUpItem accepts it. Disabling colliders
        // stops further trigger callbacks, and the collecting flag blocks a second pickup.
        if (CanCollect()) { 
            if (player.TryPickUpItem(item)) {
                collecting = true;
                EnableColliders(false);
                // Gravity is turned off and drag is added, so the pop and torque give way to the
                // steady pull applied in FixedUpdate.
                Rigidbody2D.gravityScale = 0;
                Rigidbody2D.drag = collectDrag;
                Rigidbody2D.AddTorque(collectTorque.Next());
                Rigidbody2D.AddForce(Vector2.up * collectPop.Next());
                Instantiate(pickupEffect, transform.position, Quaternion.identity);
                AudioSourceManager.Instance.PlaySound(collectStartSound.GetAudioClip(), transform.position);
                target = player.transform;
            }
        }
    }

    private bool CanCollect() {
        return !collecting && dormantCooldown.IsComplete;
    }

    private void EnableColliders(bool enabled = true) {
        Collider2D[] colliders = GetComponents<Collider2D>();
        foreach (Collider2D collider in colliders) {
            collider.enabled = enabled;
        }
    }

    public void SetItem(Item item) {
        this.item = item;

        for (int i = 0; i < spriteRenderers.Length; i++) {
            SetSprite(spriteRenderers[i], item, i);
        }

        if (generateCollider && item.sprite != null) {
            gameObject.AddComponent<PolygonCollider2D>();
        }
    }

    public void SetVisualEffect(GameObject visualEffect) {
        if (visualEffect != null) {
            Instantiate(visualEffect, transform);
        }
    }

    private void SetSprite(SpriteRenderer spriteRenderer, Item item, int minStackCount) {
        if (spriteRenderer != null) {
            spriteRenderer.sprite = item.ActiveSprite;
            spriteRenderer.gameObject.SetActive(item.stackCount > minStackCount);
        }
    }

    private SpriteRenderer FindSubSpriteRenderer(string name) {
        Transform child = transform.Find(name);
        if (child != null) {
            return child.GetComponent<SpriteRenderer>();
        }
        return null;
    }

    private void OnMouseEnter() {
        ShowItemObjectTooltipCoroutine = StartCoroutine(TryShowItemTooltip());
    }

    /// <summary>
    /// Marks the cursor as over an item, and waits the tooltip delay only if an item tooltip is not
    /// already showing.
    /// </summary>
    IEnumerator TryShowItemTooltip() {
        Cursor.Instance.OverItemObject = true;
        if (!Cursor.Instance.ShowItemObjectTooltip) {
            yield return new WaitForSeconds(Cursor.Instance.CurrentItemObjectTooltipDelay);
        }
        Cursor.Instance.ShowItemTooltip();
        Cursor.Instance.SetHoveredItem(item);
    }

    private void OnMouseExit() {
        // Stops a pending delayed show, so the tooltip cannot appear after the mouse has left.
        if (ShowItemObjectTooltipCoroutine != null) {
            StopCoroutine(ShowItemObjectTooltipCoroutine);
        }
        Cursor.Instance.OverItemObject = false;
        Cursor.Instance.ShowItemTooltip(false);
        Cursor.Instance.ClearEquipmentComparer();
    }
}
