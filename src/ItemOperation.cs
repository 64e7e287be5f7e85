using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An actor on the floor plan (on the PC, projector and player prefabs; type is preset per prefab).
/// In edit mode it can be dragged; the new position goes to UIOperationControl's arrangement.
/// </summary>
public class ItemOperation : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public string uid;
    public string refUnitUid;
    public ItemDatum innerDatum;
    public ActorType type;
    public Text nameText;
    public bool isDragOn;

    public void SetData(string name)
    {
        if (nameText) nameText.text = name;
    }

    public void SetSortDepth(bool toFront)
    {
        if (toFront) transform.SetAsLastSibling();
    }

    public void SetOnDrag(bool on)
    {
        isDragOn = on;
    }

    // The arrangement keeps localPosition, so the drag moves that.
    public void OnDrag(PointerEventData eventData)
    {
        if (isDragOn) transform.localPosition += (Vector3)eventData.delta;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isDragOn) UIOperationControl.Instance.RefreshActorArrangement();
    }
}
