/*
 * Holds a static registry from atlas name to path, plus empty subclasses of the TP sprite and mesh
 * types, some of which require a TPHelper or TPMeshTextureNoHelperEx on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TPAtlasesData 
{
	/// <summary>
	/// Stays null until assigned elsewhere; Add throws if the same atlas name is registered twice.
	/// </summary>
	public static Dictionary<string, string> registerAtlases = null;
	
	public static void AddAtlasInfo (string atlas, string path)
	{
		registerAtlases.Add (atlas, path);
	}
	
	public static string getAtlasPath (string AtlasName)
	{	
		// An unknown atlas name yields an empty string instead of an exception.
		if(registerAtlases.ContainsKey(AtlasName))
		{
			return registerAtlases[AtlasName];
		}
		return string.Empty;
	}
}

public class TPAnimationEx: MonoBehaviour {
}

public class TPMeshAnimationEx: TPMeshAnimation {
}

[RequireComponent(typeof(TPHelper))]
public class TPMeshTextureEx: TPMeshTexture {
}

public class TPMeshTextureNoHelperEx: TPMeshTexture {
}

[RequireComponent(typeof(TPHelper))]
public class TPSkinnedMeshTextureEx: TPSkinnedMeshTexture {
}

[RequireComponent(typeof(TPMeshTextureNoHelperEx))]
public class TPMeshSpriteAnimationEx: TPMeshSpriteAnimation {
}

public class TPSpriteAnimationEx: TPSpriteAnimation {
}

public class TPSpriteEx: TPSprite {
}

public class TPSpriteTextureEx: TPSpriteTexture {
}

public class TPStaticSpriteEx: TPStaticSprite {
}
