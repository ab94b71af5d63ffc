/*
 * Receives cutscene events for scene index 0. event_01 and event_10 are passed on to the
 * cutscene_event_00 component on the controller's cutsceneEventObject, while event_02 and event_03
 * only write a log line.
 */
using UnityEngine;

// this cutscene holder is for scene[0]
public class cutscene_event_holder_00 : MonoBehaviour
{

    public cutscene_event_holder_00()
    {
    }

    public void event_01()
    {
        cutscene_event_00 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.event_01();
        }
    }

	public void event_02()
    {
        MyDebug.Log("Cutscene Event 02");
    }

	public void event_03()
    {
        MyDebug.Log("Cutscene Event 03");
    }

	public void event_10()
    {
        cutscene_event_00 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.event_10();
        }
    }

	/// <summary>
	/// Searches by tag on every call, so the scene needs an active object tagged CutsceneController
	/// that carries a GarlicCutsceneController. A missing cutscene_event_00 only skips the
	/// forwarded call.
	/// </summary>
	private cutscene_event_00 getActualCutEventScript()
    {
        GarlicCutsceneController cutsceneController = GameObject.FindGameObjectWithTag("CutsceneController").GetComponent<GarlicCutsceneController>();
        cutscene_event_00 cutEvent = cutsceneController.cutsceneEventObject.GetComponent<cutscene_event_00>();
		return cutEvent;
    }
}
