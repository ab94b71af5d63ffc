/*
 * Relays the three last-boss events of scene index 4 to methods with the same names on the
 * cutscene_event_04 component attached to the controller's cutsceneEventObject. Each relay fetches
 * that component anew and skips the call when it is absent.
 */
using UnityEngine;

// this cutscene holder is for scene[4]
public class cutscene_event_holder_04 : MonoBehaviour
{
    public cutscene_event_holder_04()
    {
    }

    public void lastboss_hello()
    {
        cutscene_event_04 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.lastboss_hello();
        }
    }

    public void lastboss_frightened()
    {
        cutscene_event_04 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.lastboss_frightened();
        }
    }

    public void lastboss_bye()
    {
        cutscene_event_04 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.lastboss_bye();
        }
    }

    /// <summary>
    /// Needs an object tagged CutsceneController that has a GarlicCutsceneController, because the
    /// lookup result is used without a check.
    /// </summary>
    private cutscene_event_04 getActualCutEventScript()
    {
        GarlicCutsceneController cutsceneController = GameObject.FindGameObjectWithTag("CutsceneController").GetComponent<GarlicCutsceneController>();
        cutscene_event_04 cutEvent = cutsceneController.cutsceneEventObject.GetComponent<cutscene_event_04>();
        return cutEvent;
    }
}
