/*
 * Relays scene index 5 events to the cutscene_event_05 component on the controller's event object.
 * The last-boss events keep their names, and the explosion event maps to a differently named
 * method. Every relay looks the component up again and does nothing if it is missing.
 */
using UnityEngine;

// this cutscene holder is for scene[5]
public class cutscene_event_holder_05 : MonoBehaviour
{
    public cutscene_event_holder_05()
    {
    }

    public void heart_begin_explosion()
    {
        cutscene_event_05 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            // The holder's heart_begin_explosion calls begin_heart_explode_coroutine, so renaming
            // either side needs the other side updated too.
            cutEventScript.begin_heart_explode_coroutine();
        }
    }

    public void lastboss_hello()
    {
        cutscene_event_05 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.lastboss_hello();
        }
    }

    public void lastboss_idle()
    {
        cutscene_event_05 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.lastboss_idle();
        }
    }

    public void lastboss_idle_angry()
    {
        cutscene_event_05 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.lastboss_idle_angry();
        }
    }

    public void lastboss_bye()
    {
        cutscene_event_05 cutEventScript = getActualCutEventScript();
        if (cutEventScript != null)
        {
            cutEventScript.lastboss_bye();
        }
    }

    /// <summary>
    /// The tag lookup result is used unchecked, so an object tagged CutsceneController carrying a
    /// GarlicCutsceneController must be active whenever one of these events fires.
    /// </summary>
    private cutscene_event_05 getActualCutEventScript()
    {
        GarlicCutsceneController cutsceneController = GameObject.FindGameObjectWithTag("CutsceneController").GetComponent<GarlicCutsceneController>();
        cutscene_event_05 cutEvent = cutsceneController.cutsceneEventObject.GetComponent<cutscene_event_05>();
        return cutEvent;
    }
}
