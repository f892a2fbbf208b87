/*
 * Scales a UI element by scaleFactor while a pointer holds it down. It restores unit scale on
 * release or exit, and reapplies the factor if the pointer returns while still pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeScaleForButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public float scaleFactor;
    bool clicked;

    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale *= scaleFactor;
        clicked = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = Vector3.one;
        clicked = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = Vector3.one;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Exit has already reset the scale to one, so re-entering applies the factor once rather
        // than compounding it.
        if (clicked)
        {
            transform.localScale *= scaleFactor;
        }
    }
}
