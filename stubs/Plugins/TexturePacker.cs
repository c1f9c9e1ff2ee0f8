// Stand-in of the TexturePacker atlas, sprite and mesh components (example/editor scripts; nothing is drawn).
using UnityEngine;

public enum MyTextures { }

public class TPHelper : MonoBehaviour { }

public class TPMeshTexture : MonoBehaviour
{
	public string atlas;
	public string texture;
	protected virtual void Update() { }
}

public class TPMeshAnimation : MonoBehaviour { }
public class TPSkinnedMeshTexture : MonoBehaviour { }
public class TPMeshSpriteAnimation : MonoBehaviour { }
public class TPSprite : MonoBehaviour { }
public class TPSpriteTexture : MonoBehaviour { }
public class TPStaticSprite : MonoBehaviour { }

public class TPSpriteAnimation : MonoBehaviour
{
	public void GoToAndStop(int frame) { }
}
