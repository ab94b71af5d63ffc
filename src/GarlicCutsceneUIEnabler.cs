/*
 * Sets the active state of two inspector lists of GameObjects when this component awakes: the
 * first list is switched on, then the second switched off.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarlicCutsceneUIEnabler : MonoBehaviour {
    public List<GameObject> enabledOnAwake;
    public List<GameObject> disabledOnAwake;

    void Awake() {
        GOListSetActive(enabledOnAwake, true);
        GOListSetActive(disabledOnAwake, false);
    }

    /// <summary>
    /// Null lists and null entries are skipped; an object in both lists ends inactive because the
    /// disabled list is applied second.
    /// </summary>
    void GOListSetActive(List<GameObject> targets, bool active) {
        if (targets == null) {
            return;
        }

        foreach (GameObject go in targets) {
            if (go != null) {
                go.SetActive(active);
            }
        }
    }
}
