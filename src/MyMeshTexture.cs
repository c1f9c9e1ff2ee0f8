/*
 * Only outside play mode, sets the shared atlas material, the EXAMPLE atlas and tx's name as
 * texture, then runs the base update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MyMeshTexture : TPMeshTexture 
{
	public MyTextures tx;
	
	protected override void Update()
	{
		if (!Application.isPlaying) 
		{	
			if (renderer.sharedMaterial != MyAtlasController.atlasMaterial)
			{
				renderer.sharedMaterial = MyAtlasController.atlasMaterial;
			}
			atlas = Atlases.EXAMPLE;
			texture = tx.ToString();
			
			base.Update ();
		}
	}	
}
