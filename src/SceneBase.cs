using UnityEngine;

/// <summary>
/// Base of the components that run a whole scene (title, main menu).
/// </summary>
public abstract class SceneBase : MonoBehaviour
{
}
