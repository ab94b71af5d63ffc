/*
 * Plays three stages of a monument cutscene, each started by a script hook from the cutscene
 * controller. The raise stage tweens the inner monument and the camera, waits for the monument's
 * tween callback, and then turns on the particles and a floating motion. The red stage switches
 * the particles to colour pingpong, shakes and tints the inner monument, and ramps up particle
 * speed. The break stage swaps the intact inner piece for the broken one, and sets off the boss,
 * the shake, the flash, the sounds and the NPC fly-away. The stages depend on their order: the red
 * stage uses the GarlicSlowFloat that the raise stage adds.
 */
using UnityEngine;
using System.Collections;


public class cutscene_event_01 : MonoBehaviour {
	public GameObject Player;
    public GarlicCutsceneController cutsceneController;
    public GarlicCutsceneAudioPlayer cutsceneAudioPlayer;

	public GameObject monument_outer;
	public GameObject monument_inner_normal;
    public GameObject monument_inner_break;
    public Camera cutsceneMainCamera;
    public GarlicScreenFlasher screenFlasher;

    public GameObject monumentParticleEffect;

	public GameObject campath_ev_03;

    public GameObject becky;
    public GameObject shirinkParticle;
    public GameObject burstParticle;
    public GameObject boss;
	
    private float monumentInnerYBefore = 0;
    /// <summary>
    /// Height the inner monument rises to. setupMonument replaces the 5 with the broken piece's Y,
    /// so the raised monument ends where the broken piece was placed.
    /// </summary>
    private float monument_inner_targetY = 5;
    /// <summary>
    /// Only the tween's oncomplete callback sets this. moveMonumentInnerCoroutine checks it every
    /// frame.
    /// </summary>
    private bool monumentMoveDone = false;

	public GameObject[] octoNPCs;

	void Awake(){
		setupMonument();
	}

	void setupMonument(){
        monument_outer.SetActive(true);
        monument_inner_normal.SetActive(true);
        
        // Records the broken piece's placed height as the rise target, then hides the piece until
        // the break stage.
        monument_inner_targetY = monument_inner_break.transform.position.y;

        monument_inner_break.SetActive(false);
	}

    public void scene_05_after_script() {
        StartCoroutine(scene05_after_coroutine());
    }

    IEnumerator scene05_after_coroutine() {
		cutsceneAudioPlayer.Play("spell", true, true);

        beckyCloseEye();
        octoStartPray();
        // Waits until the monument tween reports completion, and then one more second, before the
        // script advances.
        yield return StartCoroutine(moveMonumentInnerCoroutine());
		yield return new WaitForSeconds(1.0f);

        cutsceneController.PrintNextScript();
    }
    void beckyCloseEye(){
        becky.GetComponent<Animator>().SetTrigger("CloseEye");
    }
	void octoStartPray() {
		// NPCs without an Animator are skipped instead of failing.
		foreach (var octoNpc in octoNPCs) {
			Animator anim = octoNpc.GetComponent<Animator>();
			if (anim != null) {
				anim.SetTrigger("Pray");
			}
		}
	}
	IEnumerator moveMonumentInnerCoroutine() {
		monumentMoveDone = false;
        // Both tweens last 5 seconds with the same easing, so the camera arrives when the monument
        // does. Only the monument tween sets a callback, so its completion alone ends the wait.
        iTweenMoveMonumentInner(5);
        iTweenMoveCamera(5);
        while (!monumentMoveDone) {
            yield return null;
        }
        monumentParticleEffect.SetActive(true);
        // Added only after the rise ends. shakeMonumentInner later finds it by type and disables
        // it.
        monument_inner_normal.AddComponent<GarlicSlowFloat>();
    }

    private void iTweenMoveCamera(float moveTime) {
		Vector3 targetPosition = campath_ev_03.transform.position;
		Vector3 targetEulerAngle = campath_ev_03.transform.eulerAngles;

		// Position and rotation run as two separate tweens toward campath_ev_03's pose. Neither
		// names an oncomplete, so nothing is notified when they end.
		Hashtable positionHashtable = iTween.Hash("position", targetPosition, "time", moveTime, "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInOutQuad);
        Hashtable rotationHashtable = iTween.Hash("rotation", targetEulerAngle, "time", moveTime, "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInOutQuad);

        iTween.MoveTo(cutsceneMainCamera.gameObject, positionHashtable);
        iTween.RotateTo(cutsceneMainCamera.gameObject, rotationHashtable);
    }

    private void iTweenMoveMonumentInner(float moveTime) {
        var currentPosition = monument_inner_normal.transform.position;
        // Only Y changes; x and z stay at the monument's current position.
        var targetPosition = new Vector3(currentPosition.x, monument_inner_targetY, currentPosition.z);
        Hashtable positionHashtable = iTween.Hash("position", targetPosition, "time", moveTime, "oncompletetarget", this.gameObject, "oncomplete", "onMonumentInnerMoveComplete", "easetype", iTween.EaseType.easeInOutQuad);
        iTween.MoveTo(monument_inner_normal, positionHashtable);
    }

    /// <summary>
    /// iTween calls this by name through the oncomplete key, so renaming it leaves
    /// moveMonumentInnerCoroutine waiting forever.
    /// </summary>
    void onMonumentInnerMoveComplete() {
        monumentMoveDone = true;
    }

    //03_switch_to_red_before
    public void scene_11_before_script() {
        activateParticleColorPingpong();
        shakeMonumentInner();

        // Dividing the channels by 256 gives about 0.996, 0.402 and 0.402, a light red.
        setMonumentInnerEmissiveColor(new Color(255f / 256, 103f / 256, 103f / 256));
        showShirinkParticle();

		cutsceneAudioPlayer.Play("high", true, true);

        StartCoroutine(warmupParticleSpeed());
    }

    void shakeMonumentInner() {
        // Expects the GarlicSlowFloat added at the end of the raise stage. It is disabled, not
        // removed, before the looping shake is added.
        monument_inner_normal.GetComponent<GarlicSlowFloat>().enabled = false;
        monument_inner_normal.AddComponent<GarlicLoopingShake>();
    }

    void activateParticleColorPingpong() {

        // Only direct children of the particle effect are checked. Children without the pingpong
        // component are skipped.
        foreach (Transform child in monumentParticleEffect.transform) {
            var pingpong = child.gameObject.GetComponent<GarlicParticleSystemColorPingpong>();
            if (pingpong != null) {
                pingpong.enabled = true;
            }
        }
    }

    void setMonumentInnerEmissiveColor(Color targetColor) {
        monument_inner_normal.GetComponent<GarlicSlowEmissive>().baseColor = targetColor;
    }

    void showShirinkParticle() {
        shirinkParticle.SetActive(true);
    }

    //03_particle_speed_up
    IEnumerator warmupParticleSpeed() {
        // Speed is 1 plus 2 times the elapsed seconds clamped to 0..1. At 0.5 s it is 2, and from
        // 1 s on it is set to 3 every frame.
        float startSpeed = 1f, endSpeed = 3, startTime = Time.time, tl;
        float currentSpeed;
        while (startSpeed < endSpeed) {
            tl = Mathf.Clamp01(Time.time - startTime);
            currentSpeed = (endSpeed - startSpeed) * tl + startSpeed;
            setMonumentParticleSpeed(currentSpeed);
            yield return null;
        }
    }

    // max 3f
    void setMonumentParticleSpeed(float targetSpeed) {
        foreach (Transform child in monumentParticleEffect.transform) {
            var particleSpeedSetter = child.gameObject.GetComponent<GarlicParticleSpeedSetter>();
            if (particleSpeedSetter != null) {
                particleSpeedSetter.setParticlePlaybackSpeed(targetSpeed);
            }
        }
    }

    //04_break_monument
    public void scene_15_after_script() {
        StartCoroutine(scene15_after_script_coroutine());
    }

    IEnumerator scene15_after_script_coroutine() {
        yield return StartCoroutine(shirinkBeckyCoroutine());

        MyDebug.Log("Break Monument");
        // Putting the broken piece at the intact piece's current position keeps the swap in place,
        // wherever the floating or shaking left it.
        monument_inner_break.transform.position = monument_inner_normal.transform.position;
        monument_inner_normal.SetActive(false);
        monument_inner_break.SetActive(true);

        boss.SetActive(true);
        // One-second camera shake of up to 0.5 on each axis.
        iTween.ShakePosition(cutsceneMainCamera.gameObject, new Vector3(0.5f, 0.5f, 0.5f), 1.0f);
        monument_outer.GetComponent<Animator>().SetTrigger("Break");
        turnOffOuterMonumentEmissive();

        octoNPCsExplodeAway();

        screenFlasher.Flash(0.1f);
        monumentParticleEffect.SetActive(false);

        cutsceneAudioPlayer.Play("earthquake", false, false);
        cutsceneAudioPlayer.Play("explosion", false, false);


        // Two seconds after the break, the howl plays and the script advances.
        yield return new WaitForSeconds(2.0f);

        cutsceneAudioPlayer.Play("howl", false, false);
        cutsceneController.PrintNextScript();
    }

    /// <summary>
    /// Lasts 0.6 s in total: the burst appears at 0.15 s, the shrink particle is hidden at 0.3 s,
    /// and another 0.3 s passes before the break starts.
    /// </summary>
    IEnumerator shirinkBeckyCoroutine() {
        becky.GetComponent<Animator>().SetTrigger("Shirink");
        yield return new WaitForSeconds(0.15f);
        burstParticle.SetActive(true);
        yield return new WaitForSeconds(0.15f);
        shirinkParticle.SetActive(false);

        yield return new WaitForSeconds(0.3f);
    }

    void octoNPCsExplodeAway() {
        foreach (var octoNpc in octoNPCs) {
            // Turning off the Animator stops its animation from driving the NPC. NPCs without an
            // Animator still get GarlicOctoFlyAway.
            Animator anim = octoNpc.GetComponent<Animator>();
            if (anim != null) {
                anim.enabled = false;
            }
            octoNpc.AddComponent<GarlicOctoFlyAway>();
        }
    }

    void turnOffOuterMonumentEmissive() {
        // Only direct children with GarlicSlowEmissive are dimmed, by narrowing their emissive
        // range to 0.01..0.05.
        foreach (Transform child in monument_outer.transform) {
            var emissive = child.GetComponent<GarlicSlowEmissive>();
            if (emissive != null) {
                emissive.emissiveMin = 0.01f;
                emissive.emissiveMax = 0.05f;
            }
        }
    }

    //05_boss
    public void scene_17_before_script() {
        // Only fires the boss trigger; the script does not advance here.
        boss.GetComponent<Animator>().SetTrigger("move_cutscene");
    }
}
