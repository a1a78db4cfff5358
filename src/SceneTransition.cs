using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public enum TransitionType {
	FadeIn,
	FadeOut
};

/// <summary>
/// Sets a full-screen image's alpha from position, where 0 hides it and 1 is opaque. Positive speed
/// moves toward 1 and negative speed toward 0.
/// </summary>
public class SceneTransition : MonoBehaviour {
	private const float defaultSpeed = 1f; //In seconds, how long
	public Image faderImage;

	public float speed = defaultSpeed;
	public bool triggered;
	public bool runWhenPaused = false;
	public bool completed;
	public float position;

	private float triggerTime;

	void Update () {
		//Triggered, but not completed -> perform fade
		if (triggered && !completed) {
			//If start time is not set, set it now
			if (triggerTime == 0) {
				// Zero means unset; Clear puts it back so the next fade stamps a new start time.
				triggerTime = Time.realtimeSinceStartup;
			}

			//If timescale is positive (game not paused), apply delta time
			if (Time.timeScale > 0) {
				position = position.AddWithinRange(speed * Time.deltaTime, 0f, 1f);
			}
			//Otherwise, if asked to run while the game is paused, apply realtime
			else if (runWhenPaused && triggerTime > 0) {
				position = position.AddWithinRange(speed * Time.unscaledDeltaTime, 0f, 1f);
			}

			//Completed checks so that the texture isn't stuck forever
			if (position >= 1f && speed > 0) {
				position = 1f;
				completed = true;
			}

			if (position <= 0f && speed < 0) {
				position = 0f;
				completed = true;
			}
		}

		if (position > 0) {
			if (!faderImage.enabled) {
				faderImage.enabled=true;
			}

			//Set texture color alpha (between 0 and 1);
			faderImage.color = new Color(1, 1, 1, position);
		}
		else if (faderImage.enabled) {
			faderImage.enabled = false;
		}
	}

	public void Clear () {
		triggered = false;
		completed = false;
		triggerTime = 0;
	}

	public void Fade (bool fadeIn, float speed) {
		// Resets completed so a new fade runs even after an earlier one finished.
		Clear();

		//Negative to fade in, positive to fade out
		this.speed = speed * (fadeIn ? -1 : 1);
		triggered = true;
	}
}
