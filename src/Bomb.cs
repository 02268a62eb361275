/*
 * Runs a bomb's countdown, starting when the bomb is instantiated. Each frame until it explodes,
 * the fuse mask's y scale and the spark position follow the cooldown's PercentInverse. When the
 * cooldown completes, Explode plays the finishing sparks and fuse sound and waits one second. It
 * then turns off physics and the bomb sprite, spawns debris and a destroy sound, and places an
 * Evil-faction ability object at the bomb. Finally it waits destroyDelay and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public Cooldown duration;
    public Ability ability;
    public AudioClip fuseSound, destroySound;
    public GameObject destroyDebris;
    public float destroyDelay;

    private Transform bombTransform;
    private Transform fuseEnd, fuseStart, fuseMask, fuseSparks;
    private ParticleSystem fuseFinishSparks, smoke;
    private CircleCollider2D circleCollider;
    private Rigidbody2D rigidbody2d;
    /// <summary>
    /// Set once the explosion starts; it stops the countdown and keeps Explode from starting twice.
    /// </summary>
    private bool exploding;

    private void Awake()
    {
        bombTransform = transform.Find("Bomb");
        Transform fuse = bombTransform.Find("Fuse");
        fuseEnd = fuse.Find("End");
        fuseStart = fuse.Find("Start");
        fuseMask = fuse.Find("Mask");
        fuseSparks = fuse.Find("FuseSparks");
        fuseFinishSparks = fuse.Find("FuseFinishSparks").GetComponent<ParticleSystem>();
        smoke = transform.Find("Smoke").GetComponent<ParticleSystem>();
        circleCollider = GetComponent<CircleCollider2D>();
        rigidbody2d = GetComponent<Rigidbody2D>();
        // Triggered in Awake, so the fuse starts burning as soon as the bomb exists.
        duration.Trigger();
    }

    private void Update()
    {
        if (!exploding)
        {
            duration.Update();
            UpdateFuse(duration.PercentInverse);

            if (duration.IsComplete)
            {
                exploding = true;
                StartCoroutine(Explode());
            }
        }
    }

    private IEnumerator Explode()
    {
        fuseFinishSparks.Play();
        AudioSourceManager.Instance.PlaySound(fuseSound, transform.position, 0.75f);

        yield return new WaitForSeconds(1.0f);

        smoke.Stop();
        // Only the physics and the "Bomb" child are turned off here; the root stays alive until
        // destroyDelay has passed.
        rigidbody2d.simulated = false;
        circleCollider.enabled = false;
        bombTransform.gameObject.SetActive(false);

        Instantiate(destroyDebris, transform.position, Quaternion.identity);
        AudioSourceManager.Instance.PlaySound(destroySound, transform.position, 0.75f);

        // Created under the bomb's parent rather than the bomb, so destroying the bomb's object
        // does not also destroy the ability object.
        AbilityObject abilityObject = ability.GetAbilityObjectInstance(transform.parent);
        abilityObject.transform.position = transform.position;
        abilityObject.Faction = Faction.Evil;

        yield return new WaitForSeconds(destroyDelay);

        Destroy(gameObject);
    }

    private void UpdateFuse(float percent)
    {
        Vector3 scale = fuseMask.localScale;
        scale.y = percent;
        fuseMask.localScale = scale;

        fuseSparks.localPosition = GetFuseSparksPosition(percent);
    }

    private Vector3 GetFuseSparksPosition(float percent)
    {
        // Percent 0 puts the sparks at the fuse start, 1 at its end, and 0.5 midway between them.
        return Vector3.Lerp(fuseStart.localPosition, fuseEnd.localPosition, percent);
    }

    public void AddForce(Vector2 force)
    {
        rigidbody2d.AddForce(force);
    }
}
