/*
 * Wraps one fog sprite and its animator; the setters use the components cached in Awake, so Awake
 * must have run first.
 */
using UnityEngine;

public class GridForegroundFog : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private Animator animator;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
    }
    public void SetSpeed(float speed)
    {
        animator.SetFloat("Speed", speed);
    }
    public void SetColor(Color color)
    {
        spriteRenderer.color = color;
    }
    public void SetSize(Vector2 size)
    {
        spriteRenderer.size = size;
    }
}
