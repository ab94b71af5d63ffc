/*
 * Passes one event, scene_01_before_script, on to the cutscene_event_02 component of the
 * controller's event object, doing nothing if that component is missing.
 */
using UnityEngine;

// this cutscene holder is for scene[2]
public class cutscene_event_holder_02 : MonoBehaviour
{
    public cutscene_event_holder_02()
    {
    }

    public void scene_01_before_script()
    {
        cutscene_event_02 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.scene_01_before_script();
        }
    }

    /// <summary>
    /// Needs an active object tagged CutsceneController that holds a GarlicCutsceneController at
    /// the moment the event fires.
    /// </summary>
    private cutscene_event_02 getActualCutEventScript()
    {
        GarlicCutsceneController cutsceneController = GameObject.FindGameObjectWithTag("CutsceneController").GetComponent<GarlicCutsceneController>();
        cutscene_event_02 cutEvent = cutsceneController.cutsceneEventObject.GetComponent<cutscene_event_02>();
        return cutEvent;
    }
}
