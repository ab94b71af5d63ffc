/*
 * Runs a boss's attack cycle across its Animator, its emissive manager, its leg touch boxes and
 * its warning images. activateTouchCollider opens one side by arming that side's glow, leg box and
 * warning. Each player touch on that leg counts up; at attackCancelTouchCount the touches close
 * everything and trigger "cancel_attack". attack_success closes the same things, then plays the
 * hit particle, shakes the camera and cuts time_left, unless the Attack layer is already moving to
 * "attack_cancelled". Awake caches the sibling components and shows the amber object that matches
 * the player's dimension.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class prefab_fish_boss_039_manager : MonoBehaviour
{
    public GameObject rightLegTouchbox;
    public GameObject leftLegTouchbox;

    public Image UIRightAttackWarning;
    public Image UILeftAttackWarning;

    public ParticleSystem onRightAttackParticle;
    public ParticleSystem onLeftAttackParticle;

    public GameObject amber_base;
    public GameObject amber_parallel;

    /// <summary>
    /// Number of touches on the open leg needed to cancel an attack. The count restarts on each
    /// activation, success and cancel.
    /// </summary>
    public int attackCancelTouchCount;

    public float timeDecreaseAmountWhenAttacked;

    private boss_039_emissive_manager emissiveManager;
    private Animator animator;
    private int currentTouchCount;

    void Awake()
    {
        emissiveManager = GetComponent<boss_039_emissive_manager>();
        animator = GetComponent<Animator>();
        initAmber();
    }

    public void initialize_done()
    {
        animator.SetTrigger( "initialize_done" );
    }

    public void fight_done()
    {
        animator.SetTrigger( "fight_done" );
    }

    public void attack_success(Boss_039_Attack_Type attackType)
    {
        // Cleanup runs before the cancel check, so the glow, boxes and warnings reset whether the
        // attack lands or not.
        emissiveManager.setupIdleEmissive();
        inactivateAllTouchBoxes();
        inactivateWarningUIs();
        currentTouchCount = 0;

        int attackLayerIndex = animator.GetLayerIndex( "Attack" );
        // GetNextAnimatorStateInfo describes the state being transitioned into. If that state is
        // attack_cancelled, the particles, shake and time penalty are all skipped.
        if ( animator.GetNextAnimatorStateInfo( attackLayerIndex ).IsName( "attack_cancelled" ) )
        {
            return;
        }

        switch ( attackType )
        {
            case Boss_039_Attack_Type.Attack_Left:
                onLeftAttackParticle.gameObject.SetActive( true );
                // Calling Clear before Play restarts the effect from its start, even if an earlier
                // burst is still alive.
                onLeftAttackParticle.Clear();
                onLeftAttackParticle.Play();
                break;
            case Boss_039_Attack_Type.Attack_Right:
                onRightAttackParticle.gameObject.SetActive( true );
                onRightAttackParticle.Clear();
                onRightAttackParticle.Play();
                break;
            default: break;
        }

        shakeCamera( attackType );

        game.ins.time_left -= timeDecreaseAmountWhenAttacked;
    }

    private void inactivateWarningUIs()
    {
        UILeftAttackWarning.gameObject.SetActive( false );
        UIRightAttackWarning.gameObject.SetActive( false );
    }

    private void shakeCamera(Boss_039_Attack_Type attackType )
    {
        // 마스터에서 pos를 shake하는데 정상적으로 하려면 shake 동안 lerp를 멈춰야 한다.
        cam.ins.game.pausePositionLerp();

        GameObject target = cam.ins.game.gameObject;
        // Shake duration in seconds. The rotation punch runs for 5 seconds, and when it finishes
        // it calls restartPositionLerp on the camera object, which pairs with the pause call
        // above.
        float time = 1f; // this is a cycle of shaking

        Hashtable rotationHash = null;

        switch ( attackType )
        {
            case Boss_039_Attack_Type.Attack_Left:
                // The sign of z sets the punch direction: negative for a left attack, positive for
                // a right one.
                rotationHash = iTween.Hash( "z", -20f, "time", 5f, "oncomplete", "restartPositionLerp", "oncompletetarget", cam.ins.game.gameObject );
                break;
            case Boss_039_Attack_Type.Attack_Right:
                rotationHash = iTween.Hash( "z", 20, "time", 5f, "oncomplete", "restartPositionLerp", "oncompletetarget", cam.ins.game.gameObject );
                break;
            default: break;
        }

        iTween.ShakePosition( target, new Vector3( 0.5f, 0.5f, 0 ), time );
        iTween.PunchRotation( target, rotationHash );
    }

    public void activateTouchCollider( Boss_039_Attack_Type attackType )
    {
        // Resetting here means touches from an earlier attack never carry over.
        currentTouchCount = 0;

        switch (attackType)
        {
            case Boss_039_Attack_Type.Attack_Left:
                emissiveManager.setupAttackEmissive(Boss_039_Attack_Type.Attack_Left);
                leftLegTouchbox.SetActive( true );
                UILeftAttackWarning.gameObject.SetActive(true);

                break;

            case Boss_039_Attack_Type.Attack_Right:
                emissiveManager.setupAttackEmissive(Boss_039_Attack_Type.Attack_Right);
                rightLegTouchbox.SetActive( true );
                UIRightAttackWarning.gameObject.SetActive(true);

                break;

            default: break;
        }
    }

    public void onPlayerTouchRightLeg()
    {
        incrementTouchCount();
        // The count goes first, so when this touch reaches the limit, "cancel_attack" is set
        // before this touch trigger.
        animator.SetTrigger( "attack_right_touch" );
    }

    public void onPlayerTouchLeftLeg()
    {
        incrementTouchCount();
        animator.SetTrigger( "attack_left_touch" );
    }

    private void initAmber()
    {
        if ( player.ins.dimension.is_base_dimension() )
        {
            amber_base.SetActive( true );
            amber_parallel.SetActive( false );
        }
        else
        {
            amber_base.SetActive( false );
            amber_parallel.SetActive( true );
        }
    }

    private void incrementTouchCount()
    {
        currentTouchCount++;

        // The test uses >=, so a threshold of 0 or 1 cancels on the first touch.
        if (currentTouchCount >= attackCancelTouchCount)
        {
            MyDebug.Log( "Cancelling Attack" );
            emissiveManager.setupIdleEmissive();
            inactivateAllTouchBoxes();
            inactivateWarningUIs();
            currentTouchCount = 0;
            animator.SetTrigger( "cancel_attack" );
        }
    }
    private void inactivateAllTouchBoxes()
    {
        leftLegTouchbox.SetActive( false );
        rightLegTouchbox.SetActive( false );
    }
}
