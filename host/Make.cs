using System;
using UnityEngine;

/// <summary>
/// The compact way the host (and the tests) build scenes and prefabs: objects at child paths, with their components
/// and the inspector values set in place, as a scene file would hold them.
/// </summary>
public static class Make
{
    /// <summary>
    /// A root object of the scene being built.
    /// </summary>
    public static GameObject Root(string name)
    {
        return new GameObject(name);
    }

    /// <summary>
    /// A root object with a RectTransform, for UI.
    /// </summary>
    public static GameObject UiRoot(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>
    /// The object at a child path such as "Window/Panel/TopPanel", creating every missing step; children of a UI
    /// object get a RectTransform.
    /// </summary>
    public static GameObject Child(this GameObject parent, string path)
    {
        Transform current = parent.transform;
        foreach (string part in path.Split('/'))
        {
            Transform next = current.Find(part);
            if (next == null)
            {
                GameObject go = new GameObject(part);
                if (current is RectTransform)
                    go.AddComponent<RectTransform>();
                go.transform.SetParent(current, false);
                next = go.transform;
            }
            current = next;
        }
        return current.gameObject;
    }

    /// <summary>
    /// Adds a component and sets its inspector values.
    /// </summary>
    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        T component = go.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    /// <summary>
    /// A component on the object at a child path (made when missing).
    /// </summary>
    public static T At<T>(this GameObject parent, string path, Action<T> set = null) where T : Component
    {
        return parent.Child(path).Add(set);
    }

    /// <summary>
    /// Places an object at a local position and returns it.
    /// </summary>
    public static GameObject At(this GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, go.transform.localPosition.z);
        return go;
    }

    /// <summary>
    /// Hides an object (as an inactive object in a scene file) and returns it.
    /// </summary>
    public static GameObject Inactive(this GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A prefab asset: Instantiate makes live copies of it; it is never awake itself.
    /// </summary>
    public static GameObject Prefab(string name, Action<GameObject> build)
    {
        return StandIn.Prefab(() =>
        {
            GameObject root = new GameObject(name);
            build(root);
            return root;
        });
    }

    /// <summary>
    /// A prefab asset with a RectTransform, for UI rows and slots.
    /// </summary>
    public static GameObject UiPrefab(string name, Action<GameObject> build)
    {
        return StandIn.Prefab(() =>
        {
            GameObject root = UiRoot(name);
            build(root);
            return root;
        });
    }

    /// <summary>
    /// The component T of a prefab built with build.
    /// </summary>
    public static T Prefab<T>(string name, Action<GameObject> build) where T : Component
    {
        return Prefab(name, build).GetComponent<T>();
    }

    /// <summary>
    /// A silent placeholder clip (the sounds are not part of the project).
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 0.25f)
    {
        return AudioClip.Create(name, seconds);
    }

    /// <summary>
    /// A blank placeholder sprite (the art is not part of the project).
    /// </summary>
    public static Sprite Sprite(string name)
    {
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
