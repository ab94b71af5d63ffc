using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Root of a cutscene prefab. The player invokes OnCutsceneStarted right after spawning it, which
/// starts the prefab's cutscene controller; the controller reports the end to the player.
/// </summary>
public class cutscene_mgr : MonoBehaviour {
    public UnityEvent OnCutsceneStarted = new UnityEvent();

    void Awake() {
        GarlicCutsceneController cutsceneController = GetComponentsInChildren<GarlicCutsceneController>(true)[0];
        OnCutsceneStarted.AddListener(cutsceneController.startCutscene);
    }
}
