/*
 * Shared base for amulet gems and collectables. Awake caches the Sprite, Particles and Light
 * children and the Rigidbody2D. Start gives a random push unless IgnoreStartVelocity was set
 * first. SetElement looks up the element's entry in parameters and, when one is found, swaps the
 * particle prefab, sprite and light color; subclasses extend it.
 */
using UnityEngine;

public abstract class ElementalAmuletObject : MonoBehaviour
{
    public Element Element { get; private set; }
    public RandomVector2Range startVelocity;
    public ElementalAmuletObjectParameters[] parameters;

    protected SpriteRenderer spriteRenderer;
    protected Transform particles;
    protected Light pointLight;
    protected Rigidbody2D rigidBody2D;

    /// <summary>
    /// Takes effect only if set before Start runs, as InstantiateGem does right after Instantiate.
    /// </summary>
    public bool IgnoreStartVelocity { get; set; }

    protected virtual void Awake()
    {
        spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        particles = transform.Find("Particles");
        pointLight = transform.Find("Light").GetComponent<Light>();
        rigidBody2D = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        if (!IgnoreStartVelocity)
        {
            AddForce(startVelocity.Next());
        }
    }

    public void AddForce(Vector2 force)
    {
        rigidBody2D.AddForce(force);
    }

    /// <summary>
    /// Destroys every child of Particles so a new element's particles replace the old ones.
    /// </summary>
    private void ClearParticles()
    {
        foreach (Transform particle in particles)
        {
            Destroy(particle.gameObject);
        }
    }

    /// <summary>
    /// First parameters entry for the element, or null.
    /// </summary>
    protected ElementalAmuletObjectParameters GetParameters(Element element)
    {
        foreach (ElementalAmuletObjectParameters parameters in parameters)
        {
            if (parameters.element == element)
            {
                return parameters;
            }
        }

        return null;
    }

    /// <summary>
    /// Element is updated even when no parameters match; the visuals then stay as they were.
    /// </summary>
    public virtual void SetElement(Element element)
    {
        this.Element = element;

        ElementalAmuletObjectParameters parameters = GetParameters(element);

        if (parameters != null)
        {
            ClearParticles();
            Instantiate(parameters.particles, particles);

            spriteRenderer.sprite = parameters.sprite;
            pointLight.color = parameters.color;
        }
    }
}

/// <summary>
/// Inspector settings per element for amulet objects; collectEffect is read only by collectables.
/// </summary>
[System.Serializable]
public class ElementalAmuletObjectParameters
{
    public Element element;
    public Color color;
    public Sprite sprite;
    public ParticleSystem particles;
    public GameObject collectEffect;
}
