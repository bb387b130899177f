/*
 * Moves the panel's RectTransform by the pointer's movement on each drag event, so the panel
 * follows the pointer, while the begin and end handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// ドラッグイベントが来ていてほしい
public class PanelDragger : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler {

    // Use this for initialization
    void Start() {}
    void Update() {}

    public void OnBeginDrag(PointerEventData eventData) {}
    public void OnDrag(PointerEventData eventData) {

        RectTransform myTr = GetComponent<RectTransform>();

        // 動かす
        myTr.position
            = myTr.position
            + new Vector3(eventData.delta.x, eventData.delta.y,0);

    }
    public void OnEndDrag(PointerEventData eventData) {}


}
