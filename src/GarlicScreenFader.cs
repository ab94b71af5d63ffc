/*
 * Fades a black UI image between opaque and transparent over a given time, advancing in Update and
 * invoking a one-shot callback at the end. fadeIn goes from opaque to clear and fadeOut from clear
 * to opaque. Calling either while a fade runs replaces its timing, direction and callback, so the
 * earlier callback is never invoked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarlicScreenFader : MonoBehaviour {

    public Image faderUIImage;

    private enum FadeMode {
        FadeIn,
        FadeOut
    }

    private FadeMode fadeMode;
    private bool startFade = false;
    private float fadeTime;
    private float fadeTimeCount;
    private System.Action onFadeFinished;

    public void fadeIn(float fadeTime, System.Action onFadeFinished) {
        faderUIImage.color = new Color(0,0,0,1);
        startFade = true;
        this.fadeTime = fadeTime;
        fadeMode = FadeMode.FadeIn;
        fadeTimeCount = 0;
        this.onFadeFinished = onFadeFinished;
    }

    public void fadeOut(float fadeTime, System.Action onFadeFinished) {
        faderUIImage.color = new Color(0,0,0,0);
        startFade = true;
        this.fadeTime = fadeTime;
        fadeMode = FadeMode.FadeOut;
        fadeTimeCount = 0;
        this.onFadeFinished = onFadeFinished;
    }

    void Update() {
        if (startFade) {
            // Alpha uses the elapsed time from before this frame's increment. Example: fadeTime 2
            // and 0.5 s elapsed give t = 0.25, so alpha is 0.75 when fading in and 0.25 when
            // fading out.
            float t = fadeTimeCount/fadeTime;

            float fadeValue = (fadeMode == FadeMode.FadeOut) ? t : 1.0f-t;
            fadeValue = Mathf.Clamp01(fadeValue);
            faderUIImage.color = new Color(0,0,0,fadeValue);
            fadeTimeCount += Time.deltaTime;
            
            // The last frame snaps alpha to exactly 0 or 1, since t may have stopped short of the
            // end.
            if (fadeTimeCount >= fadeTime) {
                fadeValue = (fadeMode == FadeMode.FadeIn) ? 0 : 1;
                faderUIImage.color = new Color(0,0,0,fadeValue);
                startFade = false;
                fadeFinished();
            }
        }
    }

    void fadeFinished() {
        if (onFadeFinished != null) {
            System.Action callback = onFadeFinished;
            // Cleared before the call so a callback fires only once per fade, and a fade started
            // from it keeps its own callback.
            onFadeFinished = null;
            callback();
        }
    }
    

}
