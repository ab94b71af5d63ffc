/*
 * Swaps the mermaid's face by writing one texture from the list into both the main and emission
 * slots of the renderer's shared material, which changes every renderer using that material.
 */
using System.Collections.Generic;
using UnityEngine;

public class prefab_fish_legend_mermaid_face : MonoBehaviour
{
    public List<Texture2D> texture_faces;
    public SkinnedMeshRenderer rend;

    public void Change_Face( int no ) 
    {
        // Out-of-range numbers clamp to the first or last face; for example, -2 gives 0.
        no = Mathf.Clamp( no, 0, texture_faces.Count - 1 );

        rend.sharedMaterial.SetTexture( "_MainTex", texture_faces[ no ] );
        rend.sharedMaterial.SetTexture( "_EmissionMap", texture_faces[ no ] ); 
    }
}
