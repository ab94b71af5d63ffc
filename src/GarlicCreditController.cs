/*
 * Runs the credits as one coroutine chain: fade the screen in, show each credit image in turn
 * through its own fader, fade the screen out, then raise onCreditFinished. Restarting stops every
 * coroutine on this component and raises onCreditStarted. Screen fades are awaited by polling a
 * shared fadeFinished flag that the fader callback sets, while image fades use fixed waits.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class GarlicCreditController : MonoBehaviour {

    public GarlicScreenFader screenFader;
    public RawImage[] creditImages;
    public Text creditText;
    public int creditSeason = 1;
    private string creditTextIDPrefix = "credit_season_";
    private string[] creditTextIDs;

    private Coroutine creditCoroutine;
    public System.Action onCreditStarted;
    public System.Action onCreditFinished;

    private void Awake() {
        // The prefix is built once here; for example, season 1 gives "credit_season_01_". Changing
        // creditSeason later has no effect.
        creditTextIDPrefix = creditTextIDPrefix + creditSeason.ToString("00") + "_";
    }

    private void Update() {
        // Pressing P restarts the credits at any time.
        if (Input.GetKeyDown(KeyCode.P)) {
            startCreditCutscene();
        }
    }

    public void startCreditCutscene() {
        if (creditCoroutine != null) {
            // This stops every coroutine on this component, including the nested fade and image
            // waits, not just the stored one.
            StopAllCoroutines();
        }
        if (onCreditStarted != null) {
            onCreditStarted();
        }
        creditCoroutine = StartCoroutine(CreditCoroutine());
    }

    IEnumerator CreditCoroutine() {
        yield return StartCoroutine(waitForFadeIn());
        yield return StartCoroutine(showCreditImages());
        yield return StartCoroutine(waitForFadeOut());
        if (onCreditFinished != null) {
            onCreditFinished();
        }
    }

    IEnumerator showCreditImages() {
        for (int i = 0; i < creditImages.Length; i++) {
            hideAllImages();
            RawImage currentImage = creditImages[i];
            currentImage.gameObject.SetActive(true);
            GarlicUIImageFader currentFader = currentImage.GetComponent<GarlicUIImageFader>();
            currentFader.fadeIn(1.0f, null);
            // The text shows the zero-padded image index, so the third image shows "02".
            creditText.text = i.ToString("00");
            
            // Each image stays for 9 seconds, then gets 1 second to fade out, so each one takes
            // about 10 seconds.
            yield return new WaitForSeconds(9.0f);

            currentFader.fadeOut(1.0f, onCreditImageFadeOutFinished);
            yield return new WaitForSeconds(1.0f);
        }
    }


    void onCreditImageFadeOutFinished() {
        foreach (RawImage image in creditImages) {
            if (image.gameObject.activeSelf) {
                image.gameObject.SetActive(false);
            }
        }        
    }

    void hideAllImages() {
        foreach (RawImage image in creditImages) {
            image.gameObject.SetActive(false);
        }
    }



    bool fadeFinished;
    IEnumerator waitForFadeIn() {
        // The flag is reset before the fade starts so that a true value left by an earlier fade
        // does not end this wait at once.
        fadeFinished = false;
        screenFader.fadeIn(2.0f, onFadeFinished);
        while (!fadeFinished) {
            yield return null;
        }       
    }

    IEnumerator waitForFadeOut() {
        fadeFinished = false;
        screenFader.fadeOut(2.0f, onFadeFinished);

        while (!fadeFinished) {
            yield return null;
        }   
    }

    void onFadeFinished() {
        fadeFinished = true;
    }

}
