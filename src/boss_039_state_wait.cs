/*
 * Counts time while in its Animator state and sets "prepare_attack" once a random delay, drawn on
 * entry between the two offset fields, has passed.
 */
using System;
using UnityEngine;

public class boss_039_state_wait : StateMachineBehaviour
{
    public float nextAttackTimeOffsetMin;
    public float nextAttackTimeOffsetMax;

    private float nextAttackTime;
    private float nextAttackTimeCount;

    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        nextAttackTime = UnityEngine.Random.Range( nextAttackTimeOffsetMin, nextAttackTimeOffsetMax );
        nextAttackTimeCount = 0f;
    }

    public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        nextAttackTimeCount += Time.deltaTime;

        if ( nextAttackTimeCount > nextAttackTime )
        {
            animator.SetTrigger( "prepare_attack" );
            // Only the counter resets, so later triggers in the same state visit reuse the delay
            // drawn on entry.
            nextAttackTimeCount = 0f;
        }
    }
}
