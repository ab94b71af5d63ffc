/*
 * event_01 fires the Player animator's sleep_to_idle trigger. event_10 waits one second in two
 * logged half-second steps, then asks the cutscene controller to print its next script.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cutscene_event_00 : MonoBehaviour {

    public GameObject Player;
    public GarlicCutsceneController cutsceneController;
    Animator playerAnim;

    private void Awake() {
        // Player must have an Animator component, which is cached here before any event runs.
        playerAnim = Player.GetComponent<Animator>();
    }

    public void event_01() {
        playerAnim.SetTrigger("sleep_to_idle");
    }


    public void event_10() {
        StartCoroutine(event10Coroutine());
    }

    IEnumerator event10Coroutine() {
        MyDebug.Log("Event10 / 0");
        yield return new WaitForSeconds(0.5f);
        MyDebug.Log("Event10 / .5");
        yield return new WaitForSeconds(0.5f);
        MyDebug.Log("Event10 / 1");
        cutsceneController.PrintNextScript();
    }
}
