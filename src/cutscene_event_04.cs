/*
 * Provides three hooks, each setting one trigger of the same name on the last boss's Animator.
 * Unlike cutscene_event_05's versions of these hooks, none of them advances the script.
 */
using UnityEngine;


public class cutscene_event_04 : MonoBehaviour {
    public GarlicCutsceneController cutsceneController;
    public GarlicCutsceneAudioPlayer cutsceneAudioPlayer;
    
    public Animator lastboss_animator;

    public void lastboss_hello() {
        lastboss_animator.SetTrigger("lastboss_hello");
    }

    public void lastboss_frightened() {
        lastboss_animator.SetTrigger("lastboss_frightened");
    }

    public void lastboss_bye() {
        lastboss_animator.SetTrigger("lastboss_bye");
    }
}
