/*
 * Waits a fixed five seconds after GoToScene, then clears Messenger listeners, raises OnLoading
 * and loads the named scene asynchronously. OnLoadEnd is raised at the end of the frame after
 * loading finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class loading : MonoBehaviour
{
	public event Action<loading> OnLoadStart;
	public event Action<loading> OnLoading;
	public event Action<loading> OnLoadEnd;
	public event Action<loading> OnRemoved;
	public bool isStart=true;
	public Image imgCake;
	bool isFinished;

	bool isLoaded;

	void Start ()
	{
		// The image is switched on as soon as this object starts, whether or not any load has
		// begun.
		imgCake.gameObject.SetActive (true);
	}

	string prevSceneName;
	bool m_isLoadedNextScene;
	string nextSceneName;

	public void GoToScene(string sceneName) {
		nextSceneName = sceneName;
		StartCoroutine(OnStart(nextSceneName));
	}

	IEnumerator OnStart (string nextScene)
	{
		yield return new WaitForSeconds(5f);

		prevSceneName = SceneManager.GetActiveScene().name;
		m_isLoadedNextScene = false;
		Messenger.Cleanup ();
		if (OnLoading != null) {
			OnLoading (this);
		}
		m_ao = SceneManager.LoadSceneAsync (nextScene);
		// Polls once per frame until the load finishes. Unused assets are released only after the
		// new scene is in place.
		while (!m_ao.isDone) {
			yield return 0;
		}
		Resources.UnloadUnusedAssets ();
		isLoaded = true;
		yield return new WaitForEndOfFrame(); //wait end of frame

		if (OnLoadEnd != null) {
			OnLoadEnd (this);
		}
	}

	AsyncOperation m_ao;
	// Update is called once per frame
	void Update ()
	{
	}

	


}
