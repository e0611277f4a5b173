/*
 * Plays AudioManager sounds named in the inspector when the pointer enters or presses this object.
 * It stays silent for a non-interactable button or an empty name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAudio : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    public string OnMouseEnter;
    public string OnMouseDown;

    Button button;

    void Start()
    {
        button = GetComponent<Button>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        
        // && binds before ||, so an object without a Button still plays unless the name is empty.
        if(button != null && !button.interactable || OnMouseEnter == "")
        {
            return;
        }
        AudioManager.instance.Play(OnMouseEnter);
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (button != null && !button.interactable || OnMouseDown == "")
        {
            return;
        }
        AudioManager.instance.Play(OnMouseDown);
    }
}
