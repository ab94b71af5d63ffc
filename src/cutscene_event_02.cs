/*
 * Opens a falling cutscene. In Awake, Becky's eyes are closed and two handlers subscribe to the
 * controller's onCutsceneStarted: one drops Becky to a height of 3, the other pulls the camera
 * back to campath_zoomout_to's pose. The hook scene_01_before_script then waits five seconds,
 * matching the camera tween, before advancing the script.
 */
using UnityEngine;
using System.Collections;


public class cutscene_event_02 : MonoBehaviour {
    public GameObject Player;
    public GarlicCutsceneController cutsceneController;
    public GarlicCutsceneAudioPlayer cutsceneAudioPlayer;
    public Camera cutsceneMainCamera;

	public GameObject campath_zoomout_to;


    public GameObject becky;

    private Animator playerAnim;
    /// <summary>
    /// Camera tween length in seconds. Becky's fall uses this plus one, so with 5 she lands a
    /// second after the camera stops.
    /// </summary>
    private float camZoomoutTime = 5;

    void Awake() {
        playerAnim = Player.GetComponent<Animator>();
        beckyCloseEye();
        
        // Both handlers run when the controller raises onCutsceneStarted, so the fall and the
        // zoom-out start together instead of at Awake.
        cutsceneController.onCutsceneStarted += beckyFall;
        cutsceneController.onCutsceneStarted += iTweenMoveCamera;
    }
    public void scene_01_before_script() {
        StartCoroutine(scene_01_before_coroutine());
    }

    IEnumerator scene_01_before_coroutine() {
        // Five seconds matches camZoomoutTime's default but does not read it.
        yield return new WaitForSeconds(5);
        cutsceneController.PrintNextScript();
    }

    void beckyCloseEye() {
        becky.GetComponent<Animator>().SetTrigger("CloseEye");
    }
    void beckyFall() {
        var currentPosition = becky.transform.position;

        Hashtable positionHashtable = iTween.Hash("position", new Vector3(currentPosition.x, 3, currentPosition.z), "time", camZoomoutTime + 1, "oncompletetarget", this.gameObject, "oncomplete", "onBeckyFallComplete", "easetype", iTween.EaseType.easeInOutQuad);

        iTween.MoveTo(becky, positionHashtable);
    }

    void onBeckyFallComplete() {
    }

    private void iTweenMoveCamera() {
        Vector3 targetPosition = campath_zoomout_to.transform.position;
        Vector3 targetEulerAngle = campath_zoomout_to.transform.eulerAngles;

        Hashtable positionHashtable = iTween.Hash("position", targetPosition, "time", camZoomoutTime, "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInOutQuad);
        Hashtable rotationHashtable = iTween.Hash("rotation", targetEulerAngle, "time", camZoomoutTime, "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInOutQuad);

        iTween.MoveTo(cutsceneMainCamera.gameObject, positionHashtable);
        iTween.RotateTo(cutsceneMainCamera.gameObject, rotationHashtable);
    }

}
