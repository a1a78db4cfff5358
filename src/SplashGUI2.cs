/*
 * Runs a timed splash screen. A countdown from splashTime starts a SceneTransition fade-out once
 * fewer than three seconds remain. The scene moves on to Menu when the countdown runs out or any
 * key is pressed. A text label fades in on its own timer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SplashGUI2 : MonoBehaviour
{
    private const float fadeActivateTime = 3f;
    private const float fadeTime = .35f;
    private const float textFadeActivateTime = 2f;
    private SceneTransition fader;
    public Text text;

    public float splashTime;
    public float textFadeTime;

    private float splashTimer;
    private bool activated = false;

    void Awake()
    {
        fader = FindObjectOfType<SceneTransition>();
    }

    void Start()
    {
        splashTimer = splashTime;
    }

    // Update is called once per frame
    void Update()
    {
        splashTimer -= Time.deltaTime;
        textFadeTime -= Time.deltaTime;

        // activated keeps the fade from being restarted on every frame below the threshold.
        if (splashTimer < fadeActivateTime && !activated)
        {
            fader.Fade(false, fadeTime);
            activated = true;
        }

        // LoadScene only records the target, so calling it on each following frame just sets the
        // same target again.
        if (splashTimer < 0 || Input.anyKeyDown)
            SceneManager.LoadScene("Menu");

        var baseColor = text.color;
        // Alpha is 1 - textFadeTime / 2. At 2 seconds left it is 0, at 1 it is 0.5, at 0 it is 1,
        // and it keeps growing as the timer goes negative.
        if (textFadeTime < textFadeActivateTime)
            text.color = new Color(baseColor.r, baseColor.g, baseColor.b, 1 - textFadeTime * .5f);
        else
            text.color = new Color(baseColor.r, baseColor.g, baseColor.b, 0);
    }
}
