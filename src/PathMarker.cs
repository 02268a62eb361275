/*
 * Destroys its own GameObject once duration seconds have counted down. It can also tint its
 * SpriteRenderer when one is attached.
 */
using UnityEngine;

public class PathMarker : MonoBehaviour
{
    public float duration;

    private void Update()
    {
        duration -= Time.deltaTime;
        if (duration <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void SetColor(Color color)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.color = color;
        }
    }
}
