using UnityEngine;

/// <summary>
/// Holds the world's animated parts so game code reaches them through anim.ins.
/// </summary>
public class anim : MonoBehaviour
{
    // singleton.
    public static anim ins;

    public anim_character character;
    public anim_fish fish;
    public anim_pet pet;
    public anim_ship ship;
    public anim_particle particle;
    // One per player turret, in the same order.
    public anim_turret[] turret;
    public anim_water water;
    public anim_skill skill;

    void Awake()
    {
        if (ins == null) { ins = this; }
        else { Destroy(this); }
    }
}
