/*
 * A tutorial bouncer that launches the player upward on contact, at most once per cooldown period.
 * Its trigger first turns into a solid collider, then collisions apply the bounce.
 */
using UnityEngine;

public class TutorialBouncer : MonoBehaviour
{
    public float bouncePower;

    public AudioClip bounceSound;

    public Cooldown bounceCooldown;

    private BoxCollider2D boxCollider2D;

    /// <summary>
    /// Lift applied when the player first enters, so the player sits above the now-solid collider
    /// rather than inside it.
    /// </summary>
    private readonly Vector3 playerTriggerOffset = new Vector3(0f, .5f);

    private void Awake()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    private void Update()
    {
        bounceCooldown.Update(1f);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (Player.IsMyCollider(collision))
        {
            // The first player contact turns the trigger solid; nothing in this class turns it
            // back.
            boxCollider2D.isTrigger = false;
            collision.transform.position += playerTriggerOffset;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (bounceCooldown.IsComplete)
        {
            if (Player.IsMyCollision(collision))
            {
                Rigidbody2D rigidbody2D = collision.gameObject.GetComponent<Rigidbody2D>();

                if (rigidbody2D != null)
                {
                    // The cooldown restarts only when a force is actually applied, that is, when
                    // the colliding object has a Rigidbody2D.
                    bounceCooldown.Trigger();

                    rigidbody2D.AddForce(new Vector2(0f, bouncePower));
                    AudioSourceManager.Instance.PlaySound(bounceSound, transform.position, 0.2f);
                }
            }
        }

    }
}
