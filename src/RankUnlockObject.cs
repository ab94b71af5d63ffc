/*
 * Serializable entry describing something unlocked at a rank: its kind, an optional Unity object
 * or turret index, and an icon.
 */
using UnityEngine;

[System.Serializable]
public class RankUnlockObject
{
    public enum Type
    {
        Place, Turret, Skill, Currency, Manual,
    }

    public Type type;
    public Object obj;
    [ConditionalEnumShow("type", new object[] { RankUnlockObject.Type.Turret })]
    public int turret_no;
    public Sprite icon;

    public RankUnlockObject(Type type, Object obj, Sprite icon)
    {
        this.type = type;
        this.obj = obj;
        this.icon = icon;
    }

    /// <summary>
    /// This constructor leaves obj null. The icon-only constructor leaves both obj and turret_no at
    /// their defaults.
    /// </summary>
    public RankUnlockObject(Type type, int turret_no, Sprite icon)
    {
        this.type = type;
        this.turret_no = turret_no;
        this.icon = icon;
    }

    public RankUnlockObject(Type type, Sprite icon)
    {
        this.type = type;
        this.icon = icon;
    }
}
