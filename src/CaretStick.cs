/*
 * On its first selection, moves a child caret object by the up and right offsets, then ignores
 * later selections.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class CaretStick : MonoBehaviour, ISelectHandler
{
    private bool alreadyFixed;
    public float up, right;
    private float startY;

    public void OnSelect(BaseEventData eventData)
    {
        if (alreadyFixed)
        {
            return;
        }
        // The child is found by this object's name plus a suffix, so renaming the object changes
        // the lookup.
        string name = gameObject.name + " Input Caret";
        RectTransform caret = (RectTransform)transform.Find(name);
        Vector2 newPos = caret.anchoredPosition;
        if (!alreadyFixed)
        {
            startY = newPos.y;
        }
        alreadyFixed = true;
        // With up 5 and a start y of 0, the caret ends at y 5.
        newPos.y = startY + up;
        newPos.x += right;
        caret.anchoredPosition = newPos;
    }
}
