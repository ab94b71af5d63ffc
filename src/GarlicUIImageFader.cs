using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the image or raw image on this object in or out over a given time, then calls back once.
/// </summary>
public class GarlicUIImageFader : MonoBehaviour {

    private enum FadeMode {
        FadeIn,
        FadeOut
    }

    private Graphic faderGraphic;
    private FadeMode fadeMode;
    private bool startFade = false;
    private float fadeTime;
    private float fadeTimeCount;
    private System.Action onFadeFinished;

    void Awake() {
        faderGraphic = GetComponent<Graphic>();
    }

    /// <summary>
    /// Fade in goes from clear to the image's full alpha; it starts clear at once.
    /// </summary>
    public void fadeIn(float fadeTime, System.Action onFadeFinished) {
        startFadeMode(FadeMode.FadeIn, fadeTime, onFadeFinished);
    }

    public void fadeOut(float fadeTime, System.Action onFadeFinished) {
        startFadeMode(FadeMode.FadeOut, fadeTime, onFadeFinished);
    }

    void startFadeMode(FadeMode mode, float fadeTime, System.Action onFadeFinished) {
        fadeMode = mode;
        this.fadeTime = fadeTime;
        fadeTimeCount = 0;
        // Starting a new fade replaces any pending callback, so an interrupted fade never reports.
        this.onFadeFinished = onFadeFinished;
        startFade = true;
        setAlpha(mode == FadeMode.FadeIn ? 0f : 1f);
    }

    void Update() {
        if (startFade) {
            fadeTimeCount += Time.deltaTime;
            float t = Mathf.Clamp01(fadeTimeCount / fadeTime);
            setAlpha(fadeMode == FadeMode.FadeIn ? t : 1f - t);

            if (fadeTimeCount >= fadeTime) {
                startFade = false;
                if (onFadeFinished != null) {
                    System.Action callback = onFadeFinished;
                    // Cleared before the call so a callback fires only once per fade.
                    onFadeFinished = null;
                    callback();
                }
            }
        }
    }

    void setAlpha(float alpha) {
        Color color = faderGraphic.color;
        color.a = alpha;
        faderGraphic.color = color;
    }
}
