/*
 * Mermaid projectile with three phases, all run in Update. First it grows toward full scale while
 * easing to the point given by Play. Next it chases the character, and on arrival it costs one
 * unit of time_left in the fight state and spawns an explosion. Last it shrinks away. A pointer
 * click skips straight to shrinking, so no penalty applies.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class prefab_fish_legend_mermaid_prj : MonoBehaviour, IPointerClickHandler
{
    public GameObject onExplodeParticle;

    bool reached;
    bool destroy;
    Vector3 randomPos;

    public void Play( Vector3 randomPos ) 
    {
        this.randomPos = randomPos;
    }

    void Update()
    {
        if ( destroy )
        {
            // A lerp scaled by Time.deltaTime removes a share of the remaining scale each frame,
            // so the scale only approaches zero; the 0.01 cutoff ends it.
            transform.localScale = Vector3.Lerp( transform.localScale, Vector3.zero, Time.deltaTime * 10 );
            if ( transform.localScale.x <= 0.01f )
            {
                Destroy( gameObject );
            }
        }
        else if ( !reached )
        {
            if ( transform.localScale.x < 1 )
            {
                transform.localScale = Vector3.Lerp( transform.localScale, Vector3.one, Time.deltaTime * 6 );
            }

            transform.position = Vector3.Lerp( transform.position, randomPos, Time.deltaTime * 3 );
            // The easing also never lands exactly, which is why a 0.01 distance test decides the
            // switch to the chase.
            if ( Vector3.Distance( transform.position, randomPos ) < 0.01f )
            {
                reached = true;
            }
        }
        else
        {
            transform.position = Vector3.Lerp( transform.position, anim.ins.character.transform.position, Time.deltaTime * 3 );
            // Arrival is checked within 0.5 units, and destroy is set at once, so the penalty and
            // explosion happen only once.
            if ( Vector3.Distance( transform.position, anim.ins.character.transform.position ) < 0.5f )
            {
                if ( game.ins.state_now == game.state.fight )
                {
                    game.ins.time_left -= 1;
                }

                Instantiate( onExplodeParticle, transform.position, Quaternion.identity );
                
                destroy = true;
            }
        }
    }

    public void OnPointerClick( PointerEventData eventData )
    {
        destroy = true;
    }
}
