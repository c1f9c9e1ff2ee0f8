using UnityEngine;

/// <summary>
/// The node spawner of the game scene.
/// </summary>
public class Spawner : MonoBehaviour
{
}
