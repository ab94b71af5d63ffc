/*
 * Animator state behaviour that, on entering its state, picks a random attack direction and sets
 * the matching left or right begin trigger on the same Animator.
 */
using System;
using UnityEngine;

public class boss_039_state_prepareattack : StateMachineBehaviour
{
    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        playRandomAttackAnimation( animator );
    }

    private void playRandomAttackAnimation( Animator animator )
    {
        Boss_039_Attack_Type attackType = getRandomAttackType();
        switch ( attackType )
        {
            case Boss_039_Attack_Type.Attack_Left:
                animator.SetTrigger( "attack_left_begin" );
                break;
            case Boss_039_Attack_Type.Attack_Right:
                animator.SetTrigger( "attack_right_begin" );
                break;
            default: break;
        }
    }

    private Boss_039_Attack_Type getRandomAttackType()
    {
        // Integer Random.Range excludes its upper bound, so the result runs from zero to one less
        // than the number of enum members and is cast straight to the enum.
        int randomNumber = UnityEngine.Random.Range( 0, Enum.GetValues( typeof( Boss_039_Attack_Type ) ).Length );
        Boss_039_Attack_Type attackType = (Boss_039_Attack_Type)randomNumber;

        return attackType;
    }
}
