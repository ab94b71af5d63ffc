/*
 * Controls one turret, chosen by its no index into the player and settings tables, during a fight.
 * A per-frame loop fires on a timer, and each shot is split into several hits spaced 0.1 s apart.
 * A crit accumulator carries over between shots and is cleared on Refresher.Initiate.
 */
using UnityEngine;
using System.Collections;

using CodeStage.AntiCheat.ObscuredTypes;

public class game_turret : MonoBehaviour
{
    // Element
    [SerializeField] ObscuredInt no;
    
    public System.Action action_attack;

    // Variable
    private ObscuredFloat crit_now;

    // Coroutine
    private IEnumerator cor;



    // Functions and Methods
    private void Awake()
    {
        Refresher.Initiate.AddListener(Refresh_Init);
    }

    private void Refresh_Init()
    {        
        crit_now = 0f;
    }

    public void Init_Fight()
    {
        if (!player.ins.turret[(int)no].canUse)
            return;

        if (cor != null)
            cor = null;

        cor = IE_fight();
        StartCoroutine(cor);
    }

    private IEnumerator IE_fight()
    {
        // Frame time is subtracted and the period is added back, so overshoot carries over and the
        // cadence does not drift: with a period of 1.0 and dt at -0.02, the next shot is due in
        // 0.98.
        float dt = data.ins.setting.turret[(int)no].attack_term;
        while (true)
        {
            // The loop ends the first frame the game is no longer in the fight state.
            if (game.ins.state_now != game.state.fight)
                yield break;

            dt -= Time.deltaTime;
            if (dt <= 0f)
            {
                if (action_attack != null)
                    action_attack();

                anim.ins.turret[(int)no].Anim_Play(anim_turret.State.attack);
                StartCoroutine(IE_attack());

                dt += data.ins.setting.turret[(int)no].attack_term;
            }

            yield return null;
        }
    }

    private IEnumerator IE_attack()
    {
        // An attack_split of 2 gives 3 hits, each one third of the turret's damage, 0.1 s apart.
        int split = data.ins.setting.turret[(int)no].attack_split + 1;
        double dmg_split = player.ins.turret[(int)no].damage / split;

        while (split > 0)
        {
            bool crit = false;
            // crit_now gains crit_rate after every hit, and a hit crits once crit_now is above 1.
            // At rate 0.3 the values before each hit are 0, 0.3, 0.6, 0.9, 1.2, so the fifth hit
            // crits and leaves 0.5.
            if (crit_now > 1f)
            {
                crit = true;
                crit_now -= 1f;
            }
            crit_now += player.ins.status.crit_rate;      

            game.ins.Fight_Attack(dmg_split, crit);

            yield return new WaitForSeconds(0.1f);
            split--;
        }
    }


}
