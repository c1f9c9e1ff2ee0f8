using UnityEngine;

/// <summary>
/// Marks a start node placed in the game scene: it is not pooled, and it goes first into square
/// (0,0).
/// </summary>
public class StartNode : MonoBehaviour
{
}
