/*
 * Tints the arena's background and foreground fog once on Awake, each with its own random pick
 * from fogColors. The background gets alpha 0.30 and the foreground gets alpha 0.15.
 */
using UnityEngine;

public class ArenaEnvironment : MonoBehaviour
{
    public Color[] fogColors;
    
    private SpriteRenderer backgroundFog;
    private SpriteRenderer foregroundFog;

    private void Awake()
    {
        backgroundFog = transform.Find("BackgroundFog").Find("FogSprite").GetComponent<SpriteRenderer>();
        foregroundFog = transform.Find("ForegroundFog").Find("FogSprite").GetComponent<SpriteRenderer>();
        SetFogColors();
    }

    private void Update()
    {
        
    }

    private void SetFogColors()
    {
        Color bgFogColor = GetRandomFogColor(0.30f);
        Color fgFogColor = GetRandomFogColor(0.15f);

        backgroundFog.color = bgFogColor;
        foregroundFog.color = fgFogColor;
    }

    private Color GetRandomFogColor(float alpha = 1.0f)
    {
        if (fogColors.Length > 0)
        {
            Color color = fogColors[Random.Range(0, fogColors.Length)];
            color.a = alpha;
            return color;
        }
        else
        {
            // With no colors configured, plain white is returned and the requested alpha is not
            // applied.
            return Color.white;
        }
    }
}
