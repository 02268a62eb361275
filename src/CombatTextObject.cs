/*
 * Drives one floating combat-text object. Awake finds its child parts and pushes it sideways once,
 * and the spawner then calls SetText and SetSpeed to style it.
 */
using UnityEngine;

public class CombatTextObject : MonoBehaviour 
{

  // Properties

  public RandomFloatRange startVelocity;

  Light pointLight;
  TextMesh textShadow;
  TextMesh textColor;
  SpriteRenderer backgroundGlow;

  // Methods

  void Awake()
  {
    // PointLight, TextColor and BackgroundGlow are searched under TextShadow, not the root, so the
    // prefab must nest them there.
    textShadow = transform.Find("TextShadow").GetComponent<TextMesh>();
    pointLight = textShadow.transform.Find("PointLight").GetComponent<Light>();
    textColor = textShadow.transform.Find("TextColor").GetComponent<TextMesh>();
    backgroundGlow = textShadow.transform.Find("BackgroundGlow").GetComponent<SpriteRenderer>();

    // The horizontal push is applied once, with a random strength drawn from startVelocity.
    GetComponent<Rigidbody2D>().AddForce(GetStartForce());
  }

  public void Destroy()
  {
    Destroy(transform.gameObject);
  }

  public void SetText(string text, Color color, float characterSize)
  {
    textShadow.text = text;
    textColor.text = text;
    textColor.color = color;
    pointLight.color = color;
    textShadow.characterSize = characterSize;
    textColor.characterSize = characterSize;

    backgroundGlow.color = color;
    // The glow is stretched to one unit per character, so a five-character string gets an x scale
    // of 5.
    backgroundGlow.transform.localScale = new Vector3(text.Length, 1f, 1f);
  }

  public void SetSpeed(float speed)
  {
    GetComponent<Animator>().SetFloat("Speed", speed);
  }

  Vector2 GetStartForce()
  {
    return new Vector2(startVelocity.Next(), 0f);
  }
}
