/*
 * Tracks a rampage level with one shared countdown, plus an autofight toggle. Add_rampage raises
 * the level up to the status cap and restarts the timer; Update counts the timer down and clears
 * both values at zero. Each Initiate event resets rampage.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class game_character : MonoBehaviour
{
    public bool autofight;

    void Awake()
    {
        Refresher.Initiate.AddListener(Refresher_Init);
    }
    void Refresher_Init()
    {
        rampage_lv = 0;
        rampage_time = 0;
    }


    public ObscuredInt rampage_lv
    {
        get; private set;
    }
    public ObscuredFloat rampage_time
    {
        get; private set;
    }

    public const float RAMPAGE_TIME = 180f;
    public void Add_rampage()
    {
        // Calls are ignored until base_rank reaches rampage_need_rank.
        if (player.ins.character.base_rank < data.ins.setting.rampage_need_rank)
            return;

        rampage_lv++;
        int maxLv = player.ins.status.rampage_maxLv;
        if (rampage_lv > maxLv)
            rampage_lv = maxLv;

        // Every stack restarts the full 180 second timer for all levels.
        rampage_time = RAMPAGE_TIME;
    }
    private void Update()
    {
        if (!player.isLoaded)
            return;

        if (rampage_lv > 0)
        {
            rampage_time -= Time.deltaTime;
            if (rampage_time <= 0)
            {
                rampage_lv = 0;
                rampage_time = 0;
            }
        }
    }
    public bool autofight_enabled
    {
        get
        {
            return player.ins.mastery.dic["mastery_auto"] >= 6;
        }
    }
    public void Set_autofight(bool on)
    {
        if (this.autofight == on)
            return;

        // Below mastery_auto 6, the flag cannot be changed in either direction.
        if (!this.autofight_enabled)
            return;


        this.autofight = on;
        Refresher.UI.Invoke();
    }
}
