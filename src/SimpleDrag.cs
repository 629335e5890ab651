using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// While active, the finger drags an object around; onBtDown and onBtUp get the dragged object.
/// Its start pose is kept so that the scene can send it back home.
/// </summary>
public class SimpleDrag : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public System.Action<object> onBtDown;
    public System.Action<object> onBtUp;
    GameObject dragged;
    bool toFront;
    bool isActive = true;
    bool dragging;

    public static SimpleDrag CreateComponent(GameObject go, GameObject dragged, bool toFront, Selectable.Transition transition)
    {
        SimpleDrag drag = go.AddComponent<SimpleDrag>();
        drag.dragged = dragged;
        drag.toFront = toFront;
        (go.GetComponent<Button>() ?? go.AddComponent<Button>()).transition = transition;
        InitialProperties.CreateComponent(dragged);
        return drag;
    }

    public void active(bool act)
    {
        isActive = act;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isActive) return;
        dragging = true;
        // Drawn over its neighbours while it is dragged.
        if (toFront) dragged.transform.SetSiblingIndex(dragged.transform.parent.childCount - 1);
        if (onBtDown != null) onBtDown(dragged);
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!dragging) return;
        Vector3 posWs = SceneBase.instance.camScene.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0.61f));
        dragged.transform.position = new Vector3(posWs.x, posWs.y, dragged.transform.position.z);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!dragging) return;
        dragging = false;
        if (onBtUp != null) onBtUp(dragged);
    }
}
