/*
 * Essence projectile variant that moves along its own rotated axes and is destroyed once no camera
 * renders it, without ever exploding.
 */
using UnityEngine;

public class prefab_fish_legend_essence_background_prj : prefab_fish_legend_essence_prj
{
    protected override void onUpdate()
    {
        if (fired)
        {
            transform.Translate( fireSpeed * Time.deltaTime );
            if ( !myRenderer.isVisible )
            {
                Destroy( this.gameObject );
            }
        }
    }
}
