/*
 * Every frame pushes the one public color into a named shader property on each listed renderer's
 * material, so animating that color drives several meshes at once.
 */
using UnityEngine;

public class Animator_material : MonoBehaviour
{
	public Color color;
	public Animator_materail_pair[] materials;
	
	[System.Serializable]
	public class Animator_materail_pair
	{
		public MeshRenderer meshRenderer;
		public string color_name;

        private Material _mat;
		public Material material
        {
			get
            {
				if(_mat == null)
                {
					// This is the shared material, cached on first use, so the color reaches every
					// renderer that uses it.
					_mat = meshRenderer.sharedMaterial;
				}

				return _mat;
			}
        }

		public void Set_Color(Color color)
        {
			material.SetColor(color_name, color);
        }
	}

    private void Update()
    {
		int count = materials.Length;
        for(int i = 0; i < count; i++)
        {
			materials[i].Set_Color(color);
        }
    }
}
