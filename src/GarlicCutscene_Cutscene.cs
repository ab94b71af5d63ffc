/*
 * Defines what a cutscene is made of: an asset holding a number and an ordered list of cuts. Each
 * cut carries a text code, a portrait, a speed, the condition for moving to the next script, and
 * events fired before and after its script.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public enum GarlicNextScriptConditionType
{
    ByPressingAnyKey,
    AfterFrames,
    AfterCustomTime,
	AnyKeyDown,
    OutOfConditions,
    ScriptFinished,
    WaitForEvent,

}

[System.Serializable]
public class GarlicCutscene_Cut
{
    public int cutIndex = -1;
    public string script_code = string.Empty;
    public string portraitName = string.Empty;
    public Sprite portraitSprite = null;
    public float scriptSpeed = 1f;
    public GarlicNextScriptConditionType printNextScriptCondition = GarlicNextScriptConditionType.AnyKeyDown;
    public bool resume_animator = false;
    public UnityEvent eventBeforeScript = null;
    public UnityEvent eventAfterScript = null;

    /// <summary>
    /// Computed on every read by passing script_code to stringFormat.get_language, so the cut
    /// stores only the code and never the resulting text.
    /// </summary>
    public string script
    {
        get
        {
            return stringFormat.get_language(script_code);
        }
    }
}

[System.Serializable]
public class GarlicCutscene_Cutscene : ScriptableObject
{    
    public TextAsset cutsceneJSONAsset;
    public int cutscene_number = 0;
    public List<GarlicCutscene_Cut> cuts;
}
