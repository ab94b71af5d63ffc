/*
 * Forwards startCredit to startCreditCutscene on the cutscene_event_03 component of the
 * controller's event object. The two methods have different names on each side.
 */
using UnityEngine;

// this cutscene holder is for scene[3]
public class cutscene_event_holder_03 : MonoBehaviour
{
    public cutscene_event_holder_03()
    {
    }

    public void startCredit()
    {
        cutscene_event_03 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.startCreditCutscene();
        }
    }

    /// <summary>
    /// The tag lookup runs on every call, so an object tagged CutsceneController must exist by
    /// then.
    /// </summary>
    private cutscene_event_03 getActualCutEventScript()
    {
        GarlicCutsceneController cutsceneController = GameObject.FindGameObjectWithTag("CutsceneController").GetComponent<GarlicCutsceneController>();
        cutscene_event_03 cutEvent = cutsceneController.cutsceneEventObject.GetComponent<cutscene_event_03>();
        return cutEvent;
    }
}
