/*
 * Runs a projectile barrage for a boss fish. SummonProjectiles plays the spark and fireflower
 * particles, waits projectileSummonDelay, then spawns fallProjectileCount projectiles at random
 * points in a box. Each projectile is fired with projectFallSpeed, with a pause between spawns.
 * Before the barrage and after each spawn, the code checks whether the base layer is in
 * "fight_success" and stops early if so; the spark stops either way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class prefab_fish_legend_essence : MonoBehaviour
{
    public float projectileSummonDelay = 2f;
    public ParticleSystem sparkParticle;
    public ParticleSystem fireflowerParticle;

    public GameObject projectile_front;
    public BoxCollider fall_projectile_summon_range;
    public Vector2 projectFallSpeed;
    public float fallProjectSummonOffsetTime;
    public int fallProjectileCount;
    private Animator animator;

    private float fish_summon_position_z = -6.8f;

    private Coroutine projectileCoroutine;
    
    void Awake()
    {
        animator = GetComponent<Animator>();
    }
  
    public void SummonProjectiles()
    {
        // Each call starts an independent barrage. The field keeps only the most recent handle.
        projectileCoroutine = StartCoroutine( summonProjectilesCoroutine() );
    }

    private IEnumerator summonProjectilesCoroutine()
    {
        startParty();
        yield return new WaitForSeconds( projectileSummonDelay );

        if ( animator.GetCurrentAnimatorStateInfo( animator.GetLayerIndex( "Base Layer" ) ).IsName( "fight_success" ) )
        {
            MyDebug.Log( "Summon Falling Projectile Cancel" );
            sparkParticle.Stop();
        }
        else
        {
            // Yielding on the nested coroutine keeps the spark running until the last spawn and
            // its wait are done.
            yield return StartCoroutine( summonFallingProjectilesCoroutine() );
            sparkParticle.Stop();
        }
    }

    private void startParty()
    {
        sparkParticle.Clear();
        fireflowerParticle.Clear();
        sparkParticle.Play();
        fireflowerParticle.Play();
    }

    private IEnumerator summonFallingProjectilesCoroutine()
    {
        for ( int i = 0; i < fallProjectileCount; i++ )
        {
            GameObject newObject = Instantiate( projectile_front, getRandomPointOfBox( fall_projectile_summon_range ), Quaternion.identity ) as GameObject;
            newObject.GetComponent<prefab_fish_legend_essence_prj>().Fire( this.projectFallSpeed);

            // The check comes after the spawn, so a projectile still appears in the iteration that
            // detects success.
            if ( animator.GetCurrentAnimatorStateInfo( animator.GetLayerIndex( "Base Layer" ) ).IsName( "fight_success" ) )
            {
                MyDebug.Log( "Summon Falling Projectile Cancel" );
                break;
            }

            yield return new WaitForSeconds( fallProjectSummonOffsetTime );
        }
    }

    private Vector3 getRandomPointOfBox(BoxCollider box)
    {
        float randomX, randomY, randomZ;

        // These are world-space axis-aligned bounds, so for a rotated box a point can land outside
        // the collider but inside its bounding box.
        Vector3 min = box.bounds.min;
        Vector3 max = box.bounds.max;

        randomX = UnityEngine.Random.Range( min.x, max.x );
        randomY = UnityEngine.Random.Range( min.y, max.y );
        randomZ = UnityEngine.Random.Range( min.z, max.z );

        return new Vector3( randomX, randomY, randomZ );
    }
}
