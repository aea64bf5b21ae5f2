using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene-transition overlay (Resources "Loading" and "Loading2"). It is current from Awake until it goes away,
/// waits <see cref="delay"/> seconds, loads <see cref="nextScene"/> and then removes itself.
/// </summary>
public class Loading : MonoBehaviour
{
    public static Loading current;

    public float delay = 1f;
    public string nextScene;
    public bool showLoadingAlways = true;

    public event Action OnRemoved;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator Start()
    {
        if (!showLoadingAlways)
        {
            foreach (Transform child in transform) child.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(delay);
        Messenger.Cleanup();
        AsyncOperation op = SceneManager.LoadSceneAsync(nextScene);
        while (!op.isDone)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (current == this) current = null;
        if (OnRemoved != null) OnRemoved();
    }
}
