/*
 * Runs a pause overlay: Escape stops scaled time and shows root, then Space resumes play and
 * Escape restores time and returns to the Menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour {
	public bool isPaused = false;
	public GameObject root;

	public void Hide() {
		root.SetActive(false);
	}

	public void Show() {
		root.SetActive(true);
	}

	void Update () {
		if (!isPaused) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				isPaused = true;
				// At timeScale 0, scaled Time.deltaTime is zero, so code driven by it stops until
				// the scale is set back to 1.
				Time.timeScale = 0;
				Show();
			}
		} else {
			if (Input.GetKeyDown(KeyCode.Space)) {
				isPaused = false;
				Time.timeScale = 1;
				Hide();
			}

			if (Input.GetKeyDown(KeyCode.Escape)) {
				isPaused = false;
				// Time is restored before leaving so the next scene does not start frozen.
				Time.timeScale = 1;
				SceneManager.LoadScene("Menu");
			}
		}
	}
}
