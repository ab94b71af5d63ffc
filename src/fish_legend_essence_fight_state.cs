/*
 * Counts time while in its Animator state and sets the "fight_attack" trigger whenever a delay,
 * drawn on entry between the two offset fields, has elapsed.
 */
using System;
using UnityEngine;

public class fish_legend_essence_fight_state : StateMachineBehaviour
{
    public float nextAttackTimeOffsetMin;
    public float nextAttackTimeOffsetMax;

    private float nextAttackTime;
    private float nextAttackTimeCount;

    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        // Float Random.Range includes both ends, so offsets of 2 and 5 give a wait anywhere from 2
        // to 5 seconds.
        nextAttackTime = UnityEngine.Random.Range( nextAttackTimeOffsetMin, nextAttackTimeOffsetMax );
        nextAttackTimeCount = 0f;
    }

    public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        nextAttackTimeCount += Time.deltaTime;

        if ( nextAttackTimeCount > nextAttackTime )
        {
            animator.SetTrigger( "fight_attack" );
            // The drawn delay stays, so for as long as the state lasts the trigger repeats at that
            // same interval.
            nextAttackTimeCount = 0f;
        }
    }
}
