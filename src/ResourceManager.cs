/*
 * Passes the path straight to Resources.Load, which returns null when nothing is found.
 */
using UnityEngine;

public class ResourceManager {

	public static Object Load(string path)
	{
		return Resources.Load(path);
	}
}
