/*
 * Swaps scenes behind a fade: a full switch runs fade-out, async load and fade-in in order on one
 * coroutine, while additive load and unload skip the fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : SingletonMonoBehaviour<SceneManager> {

     public void ChangeScene (string name) {
        StartCoroutine (ChangeSceneProcess (name));
    }

    /// <summary>
    /// Each yield waits for the previous step, so the load starts only after the 0.3-second
    /// fade-out ends.
    /// </summary>
    public IEnumerator ChangeSceneProcess (string name) {
        yield return TransitionManager.GetInstance ().FadeOut (0.3f);
        yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (name);
        yield return TransitionManager.GetInstance ().FadeIn (0.3f);
    }

    public void LoadScene(string name) {
        // Additive mode keeps open scenes loaded, and the load keeps running after this returns.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    public void UnloadScene(string name) {
        UnityEngine.SceneManagement.SceneManager.UnloadScene(name);
    }
}
