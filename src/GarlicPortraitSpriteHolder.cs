/*
 * A ScriptableObject holding portrait sprites loaded from a Resources folder, with lookup by
 * sprite name.
 */
using UnityEngine;

[System.Serializable]
public class GarlicPortraitSpriteHolder : ScriptableObject {
    
    public Sprite[] portraits;

    public void Setup() {
        portraits = Resources.LoadAll<Sprite>("icon/npc/big");
    }

    /// <summary>
    /// Linear search returning the first sprite whose name matches exactly, or null when Setup has
    /// not filled the array or nothing matches.
    /// </summary>
    public Sprite getPortraitSprite(string portraitName) {
        if (portraits == null) {
            return null;
        }

        foreach (Sprite s in portraits) {
            if (s.name == portraitName) {
                return s;
            }
        }

        return null;
    }

}
