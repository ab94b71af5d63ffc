/*
 * Calls Attatch on the core object's Cutscene_05_Core_Attatched component so it joins its target.
 */
using UnityEngine;

public class Cutscene_05_Lastboss_AnimEvent : MonoBehaviour {
    public GameObject core;

    public void Attatch_Core_To_Hand() {
        core.GetComponent<Cutscene_05_Core_Attatched>().Attatch();
    }
}
