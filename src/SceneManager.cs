/*
 * Drives scene changes through one component that is found or created on demand. LoadScene only
 * records a target. Update waits until that scene can be loaded, starts a SceneTransition
 * fade-out, and when the fade completes starts an async load whose progress fills a slider. Static
 * helpers let other code show or hide the loading bar. Calls written as SceneManager.LoadScene in
 * files that import UnityEngine.SceneManagement reach this class, because a type in the global
 * namespace is found before types imported with using.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour {
	public GameObject loadingStatusGui;
	public Slider loadingProgressSlider;
	public float faderSpeed = 1;

	bool isLoading;
	bool fading;
	string nextScene;
	SceneTransition fader;

	/// <summary>
	/// Stops LoadLevel from starting a second async load until the coroutine sees the first one
	/// finish.
	/// </summary>
	private bool _isLoadingLevel = false;

	public static void LoadScene(string scene) {
		var manager = EnsureManager();

		if (manager != null) {
			manager.LoadSceneInternal(scene);
		}
	}

	public static void SetLoadingProgress(float progress) {
		var manager = EnsureManager();

		manager.SetLoadingProgressInternal(progress);
	}

	public static void ClearLoadingProgress() {
		var manager = EnsureManager();

		manager.ClearLoadingProgressInternal();
	}

	/// <summary>
	/// Reuses the instance in the scene or adds one to a new GameObject, so the static API works
	/// anywhere. A created instance has no loading GUI assigned, so progress calls on it return at
	/// once.
	/// </summary>
	static SceneManager EnsureManager() {
		var manager = FindObjectOfType<SceneManager>();

		if (manager == null) {
			Debug.Log("Creating new SceneManager");
			var gameObject = new GameObject("SceneManager");

			manager = gameObject.AddComponent<SceneManager>();
		}

		return manager;
	}

	void Awake() {
		// With no SceneTransition in the scene, fader stays null and Update loads without waiting
		// for a fade.
		fader = FindObjectOfType<SceneTransition>();
	}

	void Update() {
		if (isLoading) {
			// Until the target can be loaded, the else branch shows streaming progress. Once
			// fading is set, the fade is not started again.
			if (!fading && IsLevelReady (nextScene)) {
				FadeOut();
			} else {
				if (loadingStatusGui != null) {
					loadingStatusGui.SetActive(true);
					loadingProgressSlider.value = Application.GetStreamProgressForLevel(nextScene) * 100;
				}
			}

			if (fading) {
				// With no fader, loading starts in the same frame the fade was requested.
				if (fader == null || fader.completed) {
					LoadLevel(nextScene);
					// Clearing isLoading stops Update from calling LoadLevel again in later
					// frames.
					isLoading = false;
				}
			}
		}
	}

	public void LoadSceneInternal(string scene) {
		nextScene = scene;
		isLoading = true;
	}

	public void Exit() {
		Application.Quit();
	}

	void FadeOut() {
		fading = true;

		if (fader != null) {
			fader.Fade(false, faderSpeed);
		}
	}

	void SetLoadingProgressInternal(float progress) {
		if (loadingStatusGui == null) {
			return;
		}

		// progress is taken as 0..1 and scaled to the slider's 0..100 range.
		loadingProgressSlider.value = progress * 100;

		if (!loadingStatusGui.activeSelf) {
			loadingStatusGui.SetActive(true);
		}
	}	

	void ClearLoadingProgressInternal() {
		if (loadingStatusGui == null) {
			return;
		}

		loadingStatusGui.SetActive(false);
	}

	void LoadLevel(string sceneName)
	{
		// A scene that cannot be loaded, or a load that is already running, makes this do nothing.
		// Update still clears isLoading afterwards.
		if(Application.CanStreamedLevelBeLoaded(sceneName) && !_isLoadingLevel)
		{
			_isLoadingLevel = true;

			var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);

			if (loadingStatusGui != null) {
				loadingStatusGui.SetActive(true);
				loadingProgressSlider.value = 0;
			}

			StartCoroutine(loadLevelAsync(async));
		}
	}

	private IEnumerator loadLevelAsync(AsyncOperation async)
	{
		while (!async.isDone)
		{
			if (loadingProgressSlider != null) {
				// async.progress runs from 0 to 1 and is scaled to the slider's 0..100 range.
				loadingProgressSlider.value = async.progress * 100;
			}

			yield return null;
		}

		_isLoadingLevel = false;
	}

	public static bool IsLevelReady(string sceneName) {
		return Application.CanStreamedLevelBeLoaded(sceneName);
	}
}
