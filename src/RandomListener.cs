/*
 * Base for components that randomize themselves; the default does nothing.
 */
using UnityEngine;

public class RandomListener : MonoBehaviour
{
	public virtual void Randomize(System.Random rand)
	{
	}
}
