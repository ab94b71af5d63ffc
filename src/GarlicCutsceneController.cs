/*
 * Runs a scripted cutscene as one coroutine chain: a screen fade-in, letterbox bars sliding in,
 * each cut of the assigned cutscene printed letter by letter with its events, then letterboxes
 * out, audio fading, a fade-out and the finished callback on player.ins. Progress between cuts
 * follows a per-cut condition: none, a touch or left click, or an outside PrintNextScript call
 * that sets a flag the wait loop consumes. An optional Animator on the same object is held at
 * speed 0 from Awake and set to 1 when the cutscene starts or when a cut asks for it.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight;
using Candlelight.UI;
using System.Collections;
using System.Collections.Generic;

public class GarlicCutsceneController : MonoBehaviour {

    public GarlicScreenFader        screenFader;
    public cutscene_letterbox_controller letterboxBottom;
    public cutscene_letterbox_controller letterboxTop;
    public float                    letterboxSpawnTime   = 1.5f;
    public float                    letterToPrintPerSecond  = 4f;

    public GarlicCutscene_Cutscene  cutscene;
    public GameObject               cutsceneEventObject;

    public GameObject               scriptPanelObject;
    public Image                    cutscenePortraitUI;
    public HyperText                cutsceneTextUI;
    public GarlicCutsceneAudioPlayer audioPlayer;

    /// <summary>
    /// May be null when the object has no Animator; the pause and resume helpers check for that.
    /// </summary>
    private Animator cutsceneControlAnimator;
    private GarlicStringAdapterInterface languageStaringAdapter;

    private Coroutine cutsceneCoroutine;
    /// <summary>
    /// Set by the fader's completion callback; the fade wait coroutines reset it before each fade
    /// and poll it every frame.
    /// </summary>
    private bool fadeFinished;
    /// <summary>
    /// Set by PrintNextScript and cleared when WaitForEvent consumes it; a call made before that
    /// wait begins is kept, so the wait then ends at once.
    /// </summary>
    private bool printNextScript = false;

    public System.Action onCutsceneStarted;

    void Awake() {
        cutsceneControlAnimator = GetComponent<Animator>();
        // Speed 0 keeps any animation this Animator drives frozen until the cutscene begins.
        pauseCutsceneAnimator();
        languageStaringAdapter = new StringAdapterMain();
    }

    void showLetterbox() {
        letterboxBottom.showLetterbox(letterboxSpawnTime);
        letterboxTop.showLetterbox(letterboxSpawnTime);
    }

    void hideLetterbox() {
        letterboxBottom.hideLetterbox(letterboxSpawnTime);
        letterboxTop.hideLetterbox(letterboxSpawnTime);
    }

    public void startCutscene() {
        // A second call restarts from the beginning: every coroutine on this component, nested
        // ones included, is stopped first.
        if (cutsceneCoroutine != null) {
            StopAllCoroutines();
        }

        if (onCutsceneStarted != null) {
            onCutsceneStarted();
        }
        // Unity runs the coroutine synchronously up to its first yield, so the animator resumes
        // and the fade-in begins within this call.
        cutsceneCoroutine = StartCoroutine(CutsceneCoroutine());
    }

    IEnumerator CutsceneCoroutine() {
        resumeCutsceneAnimator();
        yield return StartCoroutine(waitForFadeIn());

        hideScriptPanel();
        showLetterbox();

        // Waits the same duration the letterbox bars were given, so the script panel appears once
        // they are in place.
        yield return new WaitForSeconds(letterboxSpawnTime);

        showScriptPanel();
        yield return StartCoroutine(ScriptPlayCoroutine());

        hideLetterbox();
        hideScriptPanel();
        audioPlayer.fadeOutAll();

        yield return StartCoroutine(waitForFadeOut());

        // The finished callback is raised only after the fade-out completes, and only when
        // player.ins exists.
        if (player.ins != null && player.ins.cutscene.onCutsceneFinished != null) {
            player.ins.cutscene.onCutsceneFinished();
        }
    }

    IEnumerator waitForFadeIn() {
        // Cleared before starting the fade so a flag left true by the previous fade cannot end
        // this wait early.
        fadeFinished = false;
        screenFader.fadeIn(2.0f, onFadeFinished);
        while(fadeFinished == false) {
            yield return null;
        }
    }

    IEnumerator waitForFadeOut() {
        fadeFinished = false;
        screenFader.fadeOut(2.0f, onFadeFinished);
        while(fadeFinished == false) {
            yield return null;
        }
    }

    void onFadeFinished() {
        fadeFinished = true;
    }

    void hideScriptPanel() {
        scriptPanelObject.SetActive(false);
    }

    void showScriptPanel() {
        scriptPanelObject.SetActive(true);
    }

    IEnumerator ScriptPlayCoroutine() {
        clearScriptUI();
        activateScriptUIs();

        List<GarlicCutscene_Cut> cuts = cutscene.cuts;
        for (int i=0; i<cuts.Count; i++) {
            GarlicCutscene_Cut currentCut = cuts[i];

            // resume_animator can only switch the animator on here; pausing happens through
            // pauseAndPrintNextScript.
            if (currentCut.resume_animator == true) {
                resumeCutsceneAnimator();
            }
            //Invoke events before the script
            yield return new WaitForSeconds(0.15f);
            currentCut.eventBeforeScript.Invoke();
            yield return StartCoroutine(beginCutCoroutine(currentCut));

            //Invoke events after the script
            currentCut.eventAfterScript.Invoke();

            // One frame passes after the after-script events before the advance condition is
            // checked.
            yield return null;
            // A condition value not listed here falls through like ScriptFinished.
            switch (currentCut.printNextScriptCondition) {
                case GarlicNextScriptConditionType.ScriptFinished:
                    //Do Nothing. Go to next script immediately.
                    break;
                case GarlicNextScriptConditionType.WaitForEvent:
                    //Wait for call to PrintNextScript()
                    yield return StartCoroutine(WaitForEvent());
                    break;
                case GarlicNextScriptConditionType.AnyKeyDown:
                    yield return StartCoroutine(WaitForAnyKey());
                    break;
            }

            // Together with the 0.15 s wait before each cut's events, consecutive cuts are spaced
            // at least 0.3 s apart beyond printing and waiting.
            yield return new WaitForSeconds(0.15f);
        }
    }

    IEnumerator beginCutCoroutine(GarlicCutscene_Cut currentCut) {
        //Handle portrait UI
        if (currentCut.portraitSprite == null) {
            this.cutscenePortraitUI.gameObject.SetActive(false);
        }
        else {
            this.cutscenePortraitUI.gameObject.SetActive(true);
            this.cutscenePortraitUI.sprite = currentCut.portraitSprite;
        }

        // The text comes from the language adapter, looked up by the cut's script code, not from
        // the cut itself.
        string targetString = languageStaringAdapter.get_language(currentCut.script_code);
        string currentString = string.Empty;
        
        //Handle text printing
        float lettersToPrintPerSecond = letterToPrintPerSecond * currentCut.scriptSpeed;
        // Example: letterToPrintPerSecond 4 and scriptSpeed 2 give 8 letters per second, so one
        // letter every 0.125 s.
        float characterNeededTime = 1.0f/lettersToPrintPerSecond;
        float letterTimeCount = 0;
        int i = 0;

        // At most one character is appended per frame, so the print rate cannot exceed the frame
        // rate, and an empty target ends the loop at once. The first letter appears only after one
        // full interval, since the counter starts at 0.
        while(currentString.Equals(targetString) == false) {
            if (letterTimeCount >= characterNeededTime) {
                letterTimeCount = 0;
                currentString += targetString[i];
                cutsceneTextUI.text = currentString;
                i++;
            }
            
            letterTimeCount += Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator WaitForAnyKey() {
        while(true) {
            // Only a first touch beginning or a left mouse press in this frame ends the wait;
            // keyboard input is not checked.
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    break;
                }
            }

            if (Input.GetMouseButtonDown(0)) {
                break;
            }

            yield return null;
        }
    }

    public void PrintNextScript() {
        printNextScript = true;
    }

    IEnumerator WaitForEvent() {
        while(true) {
            if (printNextScript == true) {
                printNextScript = false;
                break;
            }

            yield return null;
        }
    }

    public void activateScriptUIs() {
        this.cutsceneTextUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the portrait sprite and text before the first cut; beginCutCoroutine then sets the
    /// portrait's visibility per cut.
    /// </summary>
    public void clearScriptUI() {
        this.cutscenePortraitUI.sprite = null;
        this.cutsceneTextUI.text = string.Empty;
    }

    public void inactivateScriptUIs() {
        this.cutsceneTextUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pauses the animator and releases a waiting WaitForEvent cut in one call.
    /// </summary>
    public void pauseAndPrintNextScript() {
        pauseCutsceneAnimator();
        PrintNextScript();
    }

    void pauseCutsceneAnimator() {
        if (cutsceneControlAnimator != null) {
            cutsceneControlAnimator.speed = 0;
        }
    }

    void resumeCutsceneAnimator() {
        if (cutsceneControlAnimator != null) {
            cutsceneControlAnimator.speed = 1;
        }
    }
}
