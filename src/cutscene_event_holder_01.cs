/*
 * Forwards the before- and after-script events named for several cuts in scene index 1 to the
 * cutscene_event_01 component on the controller's cutsceneEventObject. Each method resolves that
 * component again and calls the method with the same name, doing nothing when the component is
 * absent.
 */
using UnityEngine;

// this cutscene holder is for scene[1]
public class cutscene_event_holder_01 : MonoBehaviour
{
    public cutscene_event_holder_01()
    {
    }

    public void scene_05_after_script()
    {
        cutscene_event_01 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.scene_05_after_script();
        }
    }

    public void scene_11_before_script()
    {
        cutscene_event_01 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.scene_11_before_script();
        }
    }

    public void scene_15_after_script()
    {
        cutscene_event_01 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.scene_15_after_script();
        }
    }

    public void scene_17_before_script()
    {
        cutscene_event_01 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.scene_17_before_script();
        }
    }

    /// <summary>
    /// The controller is found by tag each time rather than cached, so a change of controller or
    /// event object between events is picked up. An object tagged CutsceneController must exist
    /// when any event fires.
    /// </summary>
    private cutscene_event_01 getActualCutEventScript()
    {
        GarlicCutsceneController cutsceneController = GameObject.FindGameObjectWithTag("CutsceneController").GetComponent<GarlicCutsceneController>();
        cutscene_event_01 cutEvent = cutsceneController.cutsceneEventObject.GetComponent<cutscene_event_01>();
        return cutEvent;
    }
}
