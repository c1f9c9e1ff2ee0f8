/*
 * Behaviourless component holding two inspector-editable floats, PositionParam and Scale.
 */
using UnityEngine;

public class TimeCapsule : MonoBehaviour
{
    public float PositionParam;
    public float Scale;
}
