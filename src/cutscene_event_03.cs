/*
 * Plays the ending credits. startCreditCutscene raises onCreditStarted, starts the ending
 * animation and waits a fixed 58 seconds. It then hides the credit text, raises onCreditFinished
 * and advances the cutscene script. Both events are null-checked, so listeners are optional.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class cutscene_event_03 : MonoBehaviour {

    public GarlicCutsceneController cutsceneController;
    public GarlicCutsceneAudioPlayer cutsceneAudioPlayer;
    public Image[] creditImages;
	public Text creditText;

	public System.Action onCreditStarted;
	public System.Action onCreditFinished;

	public int creditSeason = 1;

	private string[] creditTextIDs;

    private string creditTextIDPrefix = "credit_season_";

    private Coroutine creditCoroutine;

    public float creditImagePlayTime = 10;
    public float creditImageFadeTime = 1;

    public Animator endingAnimator;

    void Awake() {
        // Appends the season as two digits, so creditSeason 1 gives the prefix credit_season_01_.
        creditTextIDPrefix = creditTextIDPrefix + creditSeason.ToString("00") + "_";
    }

	public void startCreditCutscene() {
		if (onCreditStarted != null) {
			onCreditStarted ();
		}
		creditCoroutine = StartCoroutine (CreditCoroutine ());
	}

	IEnumerator CreditCoroutine () {
        yield return StartCoroutine(showCreditImages());
        creditText.gameObject.SetActive(false);
        //마지막 크레딧 끝.

        if (onCreditFinished != null) {
			onCreditFinished ();
		}

        cutsceneController.PrintNextScript();
	}

    IEnumerator showCreditImages() {
        endingAnimator.SetTrigger("play");
        // The wait is fixed and reads neither creditImagePlayTime nor creditImageFadeTime.
        yield return new WaitForSeconds(58);
    }

    void onCreditImageFadeOutFinished() {
        foreach (var image in creditImages) {
            // Only active images are switched off here; hideAllImages deactivates every image
            // regardless.
            if (image.gameObject.activeSelf) {
                image.gameObject.SetActive (false);
            }
        }
    }

    void hideAllImages() {
        foreach (var image in creditImages) {
            image.gameObject.SetActive (false);
        }
    }
}
