using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Play time in seconds, counted only while the game runs with a loaded player, and the game's
/// one-second tick (Refresher.Sec). Play time runs faster under the haste skill and the godmod
/// time slider, so charges timed against it come sooner; the tick stays on game seconds.
/// </summary>
public class player_time : MonoBehaviour
{
    public ObscuredDouble passed { get; private set; }

    float time_sec;

    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    void Load()
    {
        // A missing key reads as 0, so a new save starts its play time there.
        passed = player.ins.json["time"]["passed"].AsDouble;
        time_sec = 0;
    }

    void Save()
    {
        player.ins.json["time"]["passed"].AsDouble = passed;
    }

    void Update()
    {
        if (!player.isLoaded) return;

        passed += Time.deltaTime * godmod.ins.time_mult * player.ins.skill.Get_mult_now(data.ins.skill.haste);

        // One tick per frame at most; a frame longer than a second still ticks once.
        time_sec += Time.deltaTime;
        if (time_sec >= 1f)
        {
            time_sec %= 1f;
            Refresher.Sec.Invoke();
        }
    }
}
