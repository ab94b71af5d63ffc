/*
 * Runs the heart explosion and the last boss animation hooks. The explosion coroutine builds a
 * camera shake with rising strength, flashes and sounds, then swaps the intact object for its
 * breakable version. It then starts the explosion and particles, moves the core to core_to and
 * advances the script. lastboss_hello and lastboss_bye queue the next script line three seconds
 * after their trigger.
 */
using UnityEngine;
using System.Collections;


public class cutscene_event_05 : MonoBehaviour {
    public GarlicCutsceneController cutsceneController;
    public GarlicCutsceneAudioPlayer cutsceneAudioPlayer;
    public GarlicScreenFlasher screenFlasher;
    public Explosion_Manager explosion_manager;

    public Animator lastboss_animator;
    public GameObject main_camera;
    public GameObject obj_default;
    public GameObject obj_breakable;
    public GameObject core_object;
    public GameObject burst_particle;
    public GameObject dust_particle;

    public Transform core_to;

    public void begin_heart_explode_coroutine() {
        StartCoroutine(heart_explode_coroutine());
    }

    IEnumerator heart_explode_coroutine() {
        // The shake starts at the component's own amount and rises to 0.2 after 1 s and to 0.3
        // after 2 s. The last flash comes at 2.6 s.
        var shakeComponent = GarlicLoopingShake.AttatchScript(main_camera);
        cutsceneAudioPlayer.Play("earthquake", false, false);
        yield return new WaitForSeconds(1f);
        screenFlasher.Flash(0.1f);
        shakeComponent.shakeAmount = 0.2f;
        yield return new WaitForSeconds(1f);
        screenFlasher.Flash(0.1f);
        shakeComponent.shakeAmount = 0.3f;
        yield return new WaitForSeconds(0.3f);
        screenFlasher.Flash(0.1f);
        yield return new WaitForSeconds(0.2f);
        cutsceneAudioPlayer.Play("explosion", false, false);
        yield return new WaitForSeconds(0.1f);
        screenFlasher.Flash(0.1f);
        // The looping shake is removed, and a one-shot 2-second iTween shake of 0.3 per axis takes
        // over.
        GarlicLoopingShake.DetatchScript(main_camera);
        iTween.ShakePosition(main_camera, Vector3.one * 0.3f, 2f);
        obj_default.SetActive(false);
        obj_breakable.SetActive(true);
        explosion_manager.explode();
        burst_particle.SetActive(true);
        dust_particle.SetActive(true);
        yield return new WaitForSeconds(1f);

		Hashtable positionHashtable = iTween.Hash("position", core_to.position, "easetype", iTween.EaseType.easeInOutQuad, "time", 4.0f);

		iTween.MoveTo(core_object, positionHashtable);
        // Waiting out the tween's full 4 seconds means the script advances only after the core
        // arrives, about 7.6 s after the start.
        yield return new WaitForSeconds(4f);

        cutsceneController.PrintNextScript();
    }

    public void lastboss_hello() {
        lastboss_animator.SetTrigger("lastboss_hello");
        // Invoke calls PrintNextScript by name after 3 s without blocking this method, so the
        // method name must stay as written.
        cutsceneController.Invoke("PrintNextScript", 3f);
    }

    public void lastboss_idle() {
        lastboss_animator.SetTrigger("lastboss_idle");
    }

    public void lastboss_idle_angry() {
        lastboss_animator.SetTrigger("lastboss_idle_angry");
    }

    public void lastboss_bye() {
        lastboss_animator.SetTrigger("lastboss_bye");
        cutsceneController.Invoke("PrintNextScript", 3f);
    }
}
