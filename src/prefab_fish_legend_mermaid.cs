/*
 * Runs one mermaid attack at a time. After a random 3 to 8 second wait it sets "fight_attack", and
 * 0.2 seconds later it spawns 3 to 7 projectiles at trans_pos. Each projectile is sent toward a
 * random point around a target one unit toward negative z from trans_pos, with x set to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class prefab_fish_legend_mermaid : MonoBehaviour
{
    public Animator anim;
    public Transform trans_pos;
    public GameObject prefab_projectile;

    IEnumerator cor;

    public void WaitAndAttack()
    {
        // cor stays set until the routine ends, so calls made while an attack is pending are
        // ignored.
        if ( cor == null )
        {
            cor = IE_WaitAndAttack();
            StartCoroutine( cor );
        }
    }

    IEnumerator IE_WaitAndAttack()
    {
        yield return new WaitForSeconds( Random.Range( 3f,8f ) );

        anim.SetTrigger( "fight_attack" );
        yield return new WaitForSeconds( 0.2f );

        int count = Random.Range( 3,8 );
        Vector3 vTarget = trans_pos.position + Vector3.back;
        vTarget.x = 0;

        for ( int i = 0; i < count; i++ )
        {
            GameObject clone = Instantiate( prefab_projectile );
            clone.transform.position = trans_pos.position;

            // Offsets lie within radius 5 in x, with y halved to at most 2.5; z is 0 because
            // insideUnitCircle is two-dimensional.
            Vector3 vRandom = Random.insideUnitCircle * 5f;
            vRandom.y *= 0.5f;

            clone.GetComponent<prefab_fish_legend_mermaid_prj>().Play( vRandom + vTarget );
        }

        cor = null;
    }
}
