/*
 * Holds atlas name constants; MyMeshTexture assigns EXAMPLE as its atlas.
 */
using UnityEngine;

public class Atlases : MonoBehaviour {
	public const string EXAMPLE = "TutorialAtlas";
	public const string EXAMPLE2 = "Example";
}
