using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene loads and unloads by name, run as coroutines that end once the operation is done.
/// </summary>
public static class SceneController
{
    /// <summary>
    /// With setActiveScene the loaded scene becomes the active one, so objects created while a zone
    /// is loaded belong to it and go away when it is unloaded. A Single load is active anyway.
    /// </summary>
    public static IEnumerator LoadAsync(string sceneName, LoadSceneMode mode, bool setActiveScene = true)
    {
        yield return SceneManager.LoadSceneAsync(sceneName, mode);

        if (setActiveScene)
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        }
    }

    public static IEnumerator UnloadAsync(string sceneName)
    {
        yield return SceneManager.UnloadSceneAsync(sceneName);
    }
}
