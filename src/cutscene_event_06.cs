/*
 * Drives the last-boss animator and the main camera for one cutscene, with calls forwarded here by
 * cutscene_event_holder_06. Each method fires an animator trigger. Some methods also schedule the
 * controller's next script line after a delay, so the animation can play before text continues.
 */
using UnityEngine;
using System.Collections;

public class cutscene_event_06 : MonoBehaviour 
{
	// referenced from the editor
    public GarlicCutsceneController cutsceneController;
    public GarlicCutsceneAudioPlayer cutsceneAudioPlayer;
    public Animator lastboss_animator;
    public GameObject main_camera;
    public Transform Cam_Zoom;

    private Vector3 cam_initial_pos;
    private Quaternion cam_initial_rot;
	
	void Start()
    {
        cam_initial_pos = main_camera.transform.position;
        cam_initial_rot = main_camera.transform.rotation;
    }

    public void laydown_to_idle()
    {
        lastboss_animator.SetTrigger("laydown_to_idle");
        // Invoke calls PrintNextScript by name after 2 seconds, so renaming that controller method
        // breaks this without any compile error.
        cutsceneController.Invoke("PrintNextScript", 2f);
    }

    public void wait_recovery()
    {
        cutsceneController.Invoke("PrintNextScript", 2f);
    }

    public void babaam()
    {
        StartCoroutine(babaam_coroutine());
    }

    IEnumerator babaam_coroutine()
    {
        // Both tweens last 1 second with the same easing, so the camera reaches Cam_Zoom's
        // position and rotation together, well before the next script line fires at 3 seconds.
        Hashtable cam_move_hash = iTween.Hash("position", Cam_Zoom.position, "easetype", iTween.EaseType.easeInOutQuad, "time", 1.0f);
        Hashtable cam_rot_hash = iTween.Hash("rotation", Cam_Zoom.eulerAngles, "easetype", iTween.EaseType.easeInOutQuad, "time", 1.0f);

        iTween.MoveTo(main_camera, cam_move_hash);
        iTween.RotateTo(main_camera, cam_rot_hash);
        lastboss_animator.SetTrigger("babaam");
        cutsceneController.Invoke("PrintNextScript", 3f);
        // The coroutine ends at once. The tweens and the Invoke timer keep running on their own.
        yield break;
    }

    public void babaam_to_smile()
    {
        lastboss_animator.SetTrigger("babaam_to_smile");
    }

    public void smile_to_question()
    {
        lastboss_animator.SetTrigger("smile_to_question");
    }

    public void idle_smile()
    {
        lastboss_animator.SetTrigger("idle_smile");
    }

    public void idle_question()
    {
        lastboss_animator.SetTrigger("idle_question");
    }

    public void smile_to_ahem()
    {
        lastboss_animator.SetTrigger("smile_to_ahem");
    }
}
