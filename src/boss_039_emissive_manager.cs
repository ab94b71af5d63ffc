/*
 * Eases the glow on four GarlicSlowEmissive parts of the boss between an idle level and an attack
 * level. setupAttackEmissive and setupIdleEmissive flip a shared two-state mode, so each
 * transition runs once per actual switch. Each switch then starts a coroutine that moves
 * emissiveMin toward the target over half a second, keeping emissiveMax a fixed emissiveRangeSize
 * above it. An attack glow touches only the attacking leg plus the head; going back to idle eases
 * all four parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class boss_039_emissive_manager : MonoBehaviour {

    private enum EmissiveMode
    {
        Idle,
        Attack
    }

    public GarlicSlowEmissive leftLegEmissive;
    public GarlicSlowEmissive centerLegEmissive;
    public GarlicSlowEmissive rightLegEmissive;
    public GarlicSlowEmissive headEmissive;

    /// <summary>
    /// Guard state: a repeat call to the setup method for the current mode does nothing, so a fade
    /// coroutine starts only on a real mode change.
    /// </summary>
    private EmissiveMode emissiveMode;

    [Range( 0.0f, 10.0f )]
    public float emissiveRangeSize = 0.2f;

    /// <summary>
    /// Floors of the glow band. With the default range size of 0.2, the idle band is 0.1 to 0.3 and
    /// the attack band is 0.7 to 0.9.
    /// </summary>
    private float idleEmissiveMin = 0.1f;
    private float attackEmissiveMin = 0.7f;

    void Awake()
    {
        emissiveMode = EmissiveMode.Idle;
    }

    public void setupIdleEmissive()
    {
        if ( emissiveMode == EmissiveMode.Attack )
        {
            emissiveMode = EmissiveMode.Idle;

            // The center leg is never lit by an attack; it is only eased here, on the return to
            // idle.
            GarlicSlowEmissive[] targetEmissives = { leftLegEmissive, centerLegEmissive, rightLegEmissive, headEmissive };
            StartCoroutine( lerpEmissiveValue( targetEmissives, idleEmissiveMin, 0.5f ) );
        }
    }

    public void setupAttackEmissive( Boss_039_Attack_Type attackType )
    {
        if ( emissiveMode == EmissiveMode.Idle )
        {
            emissiveMode = EmissiveMode.Attack;
            GarlicSlowEmissive[] targetEmissives = null;

            switch ( attackType )
            {
                case Boss_039_Attack_Type.Attack_Left:
                    targetEmissives = new GarlicSlowEmissive[] { leftLegEmissive, headEmissive };
                    break;
                case Boss_039_Attack_Type.Attack_Right:
                    targetEmissives = new GarlicSlowEmissive[] { rightLegEmissive, headEmissive };
                    break;
                default: break;
            }
            StartCoroutine( lerpEmissiveValue( targetEmissives, attackEmissiveMin, 0.5f ) );
        }
    }

    IEnumerator lerpEmissiveValue( GarlicSlowEmissive[] targetEmissives, float targetMinEmissive, float lerpTime )
    {
        float elapsedTime = 0f;
        // Start values are captured once, so every frame interpolates from the original level
        // instead of compounding on the previous frame's value.
        float[] startMinEmissives = new float[targetEmissives.Length];
        for ( int i = 0; i < targetEmissives.Length; i++ )
        {
            startMinEmissives[i] = targetEmissives[i].emissiveMin;
        }

        while ( elapsedTime < lerpTime )
        {
            // Fraction of the fade done. With lerpTime 0.5 and 0.25 s elapsed, a part going from
            // 0.1 to 0.7 is set to 0.4, with its max at 0.6.
            float lerpValue = elapsedTime / lerpTime;

            for ( int i  = 0; i < targetEmissives.Length; i++ )
            {
                GarlicSlowEmissive targetEmissive = targetEmissives[i];
            
                float newMinEmissive = Mathf.Lerp( startMinEmissives[i], targetMinEmissive, lerpValue );
                targetEmissive.emissiveMin = newMinEmissive;
                targetEmissive.emissiveMax = newMinEmissive + emissiveRangeSize;
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop exits before the fraction reaches 1, so the target band is written explicitly
        // to end exactly on it.
        for ( int i = 0; i < targetEmissives.Length; i++ )
        {
            GarlicSlowEmissive targetEmissive = targetEmissives[i];
            targetEmissive.emissiveMin = targetMinEmissive;
            targetEmissive.emissiveMax = targetMinEmissive + emissiveRangeSize;
        }
    }

    public void prepareAttackEmissive( Boss_039_Attack_Type attackType )
    {
        switch ( attackType )
        {
            case Boss_039_Attack_Type.Attack_Left:
                break;
            case Boss_039_Attack_Type.Attack_Right:
                break;
            default: break;

        }
    }
}
