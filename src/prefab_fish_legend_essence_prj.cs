/*
 * Falling projectile. Awake gives it a random z spin, and Fire starts it moving by fireSpeed per
 * second in world x and y. When its height comes within 0.5 of the character, it explodes; during
 * the fight state this costs one unit of time_left. A touch stops it and shrinks it away instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class prefab_fish_legend_essence_prj : MonoBehaviour
{
    public GameObject onExplodeParticle;
    protected bool fired;

    protected Vector2 fireSpeed;

    protected Renderer myRenderer;

    public void Fire( Vector2 fireSpeed )
    {
        fired = true;
        this.fireSpeed = fireSpeed;
    }

    private void Awake()
    {
        fired = false;
        transform.Rotate( new Vector3( 0, 0, UnityEngine.Random.Range( 0, 360 ) ) );
        myRenderer = GetComponent<Renderer>();
    }

    void Update()
    {
        onUpdate();
    }

    protected virtual void onUpdate()
    {
        if ( fired )
        {
            // Only x and y change here; z stays at its spawn value, unlike the subclass, which
            // translates in local space.
            transform.position = new Vector3( transform.position.x + fireSpeed.x * Time.deltaTime, transform.position.y + fireSpeed.y * Time.deltaTime, transform.position.z );

            if ( Mathf.Abs( transform.position.y - game.ins.character.transform.position.y ) < 0.5f )
            {
                GetComponent<BoxCollider>().enabled = false;
                onExplode();
            }
        }
    }

    protected virtual void onExplode()
    {
        if ( game.ins.state_now == game.state.fight )
        {
            game.ins.time_left -= 1;
        }

        Instantiate( onExplodeParticle, transform.position, Quaternion.identity );

        Destroy( this.gameObject );
    }

    /// <summary>
    /// Clearing fired stops both movement and the height check, so a touched projectile can no
    /// longer explode.
    /// </summary>
    public void onTouched()
    {
        GetComponent<BoxCollider>().enabled = false;
        fired = false;
        StartCoroutine( shirink() );
    }

    private IEnumerator shirink()
    {
        while ( true )
        {
            // Each frame the scale drops to 80 percent; starting from 1, it falls below 0.05 after
            // 14 frames (0.8^14 is about 0.044).
            transform.localScale *= 0.8f;
            if ( transform.localScale.x < 0.05f )
            {
                transform.localScale = Vector3.zero;
                Destroy( this.gameObject );
                break;
            }
            else
            {
                yield return null;
            }
        }
    }
}
