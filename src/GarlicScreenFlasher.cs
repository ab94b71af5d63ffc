/*
 * Shows a UI image in a chosen color for a set time and then hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GarlicScreenFlasher : MonoBehaviour {
    public Image flashImage;
    public Color flashColor;

    Coroutine flashRoutine;

    public void Flash(float flashTime) {
        // Uses the color set in the inspector.
        Flash(flashTime, flashColor);
    }

    /// <summary>
    /// A new flash stops the running one, so an earlier coroutine cannot hide the image partway
    /// through the new flash.
    /// </summary>
    public void Flash(float flashTime, Color targetColor) {
        if (flashRoutine != null) {
            StopCoroutine(flashRoutine);
        }
        flashRoutine = StartCoroutine(flashCoroutine(flashTime, targetColor));
    }

    IEnumerator flashCoroutine(float flashTime, Color targetColor) {
        flashImage.gameObject.SetActive(true);
        flashImage.color = targetColor;
        yield return new WaitForSeconds(flashTime);
        flashImage.gameObject.SetActive(false);
    }

}
