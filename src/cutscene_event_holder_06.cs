/*
 * Relays each scene index 6 event to the method with the same name on cutscene_event_06, which
 * sits on the controller's cutsceneEventObject. That target fires last-boss animator triggers. Its
 * laydown_to_idle, wait_recovery and babaam also schedule the controller's next script line, so
 * the others rely on some other source to move the cutscene on.
 */
using UnityEngine;

// this cutscene holder is for scene[6]
public class cutscene_event_holder_06 : MonoBehaviour
{
    public cutscene_event_holder_06()
    {
    }

    public void laydown_to_idle()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.laydown_to_idle();
        }
    }

    public void wait_recovery()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.wait_recovery();
        }
    }

    /// <summary>
    /// Returns right away; the target starts its own coroutine for the camera zoom and the delayed
    /// next line.
    /// </summary>
    public void babaam()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.babaam();
        }
    }

    public void babaam_to_smile()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.babaam_to_smile();
        }
    }

    public void smile_to_question()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.smile_to_question();
        }
    }

    public void idle_smile()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.idle_smile();
        }
    }

    public void idle_question()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.idle_question();
        }
    }

    public void smile_to_ahem()
    {
        cutscene_event_06 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.smile_to_ahem();
        }
    }

    /// <summary>
    /// Resolved on every event by tag, then by component on the controller's event object. An
    /// object tagged CutsceneController must exist, and a missing cutscene_event_06 makes every
    /// relay above a silent no-op.
    /// </summary>
    private cutscene_event_06 getActualCutEventScript()
    {
        GarlicCutsceneController cutsceneController = GameObject.FindGameObjectWithTag("CutsceneController").GetComponent<GarlicCutsceneController>();
        cutscene_event_06 cutEvent = cutsceneController.cutsceneEventObject.GetComponent<cutscene_event_06>();
        return cutEvent;
    }
}
