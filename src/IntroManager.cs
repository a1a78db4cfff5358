/*
 * Shows the intro screen and switches to the Playfield scene when Space is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroManager : MonoBehaviour {
	public void Hide() {
		this.gameObject.SetActive(false);
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Space)) {
			SceneManager.LoadScene("Playfield");
		}
	}
}
