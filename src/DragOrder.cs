/*
 * Lets the player sort items vertically by dragging them, and reports when the order matches each
 * item's expected index. All items share static state: the name of the item being dragged (empty
 * when none), the list of items, and the slot heights recorded by initDrag. While one item follows
 * the pointer, passing another item's slot calls reorder, which re-sorts the list by height and
 * hands out the slots again. On release the item settles into its slot and the order is checked,
 * sending OrderOk upwards when it is right.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Sorts items top first: a higher local y gives a lower index.
/// </summary>
public class DragComparer : IComparer<DragOrder>
{
    public int Compare(DragOrder a, DragOrder b)
    {
        if (a.gameObject.transform.localPosition.y > b.gameObject.transform.localPosition.y)
            return -1;
        else if (a.gameObject.transform.localPosition.y < b.gameObject.transform.localPosition.y)
            return 1;
        else
            return 0;
    }
}

public class DragOrder : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// Items are told apart by name here, so they need distinct names.
    /// </summary>
    public static string dragged;

    public static List<DragOrder> listDrag;

    /// <summary>
    /// Slot heights in the order the items were registered; after a sort, the i-th highest item
    /// takes listPos[i].
    /// </summary>
    public static List<float> listPos;

    public float startPos;

    /// <summary>
    /// Index the item must reach in listDrag for the order to count as solved.
    /// </summary>
    public float indexOk;

    public static bool canDrag = false;


    // Use this for initialization
    void Start ()
    {
        canDrag = true;
    }

    /// <summary>
    /// Registers the item and records its current local height as a slot; the lists are static and
    /// shared by every DragOrder.
    /// </summary>
    public void initDrag(int _indexOk)
    {
        dragged = "";
        if (listDrag == null)
        {
            listDrag = new List<DragOrder>();
            listPos = new List<float>();
        }

        listDrag.Add(this);

        startPos = transform.localPosition.y;

        listPos.Add(startPos);

        indexOk = _indexOk;
    }

    public void reorder()
    {
        listDrag.Sort(new DragComparer());

        for(int i = 0; i < listDrag.Count; i++)        
        {
            // Each item's startPos becomes its new slot; only the other items tween there now,
            // while the dragged item goes to its slot on release.
            listDrag[i].startPos = listPos[i];
            if (listDrag[i].name != dragged)
                LeanTween.moveLocalY(listDrag[i].gameObject, listPos[i], 0.2f);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!canDrag)
            return;

        if (name != dragged) return; 

        if (gameObject)
        {
            Vector3 pos = eventData.position;
            // Converts the pointer to world space at depth 0.61 and moves only y, so the item
            // slides vertically.
            Vector3 posWs = SceneBase.instance.camScene.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.61f));
            transform.position = new Vector3(transform.position.x, posWs.y, transform.position.z);


            for (int i = 0; i < listDrag.Count; i++)
            {
                if (listDrag[i] != this)
                {
                    // Another item is passed when its slot lies below the dragged item's slot and
                    // the dragged item goes below it, or the same upward. Example with slots
                    // registered top first, at 0 and -0.3: dragging from 0 to -0.35 calls reorder,
                    // which hands the dragged item the -0.3 slot.
                    if (((listDrag[i].startPos < startPos && transform.localPosition.y < listDrag[i].startPos) || (listDrag[i].startPos > startPos && transform.localPosition.y > listDrag[i].startPos)))
                    {
                        reorder();
                    }
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!canDrag)
            return;



        // A new drag starts only when none is in progress, so a second pointer cannot take over.
        if (dragged == "")
        {
            ClipSon.create("Commun_Drag_SFX", "sfx");
            dragged = gameObject.name;

            // Moving the item last among its siblings draws it above them under a UI canvas.
            transform.SetSiblingIndex(transform.parent.childCount - 1);

            Vector3 pos = eventData.position;
            Vector3 posWs = SceneBase.instance.camScene.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0.61f));
            transform.position = new Vector3(transform.position.x, posWs.y, transform.position.z);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Only the dragged item's release ends the drag.
        if (!canDrag || gameObject.name != dragged)
            return;

        dragged = "";
        ClipSon.create("Commun_Drop_SFX", "sfx");
        // Returns the item to the slot assigned by the last reorder.
        LeanTween.moveLocalY(gameObject, startPos, 0.2f);

        bool ok = true;

        // The puzzle is solved when every item sits at its indexOk position in the sorted list.
        for (int i = 0; i < listDrag.Count; i++)
        {
            if (listDrag[i].indexOk != i)
                ok = false;
        }

        if (ok)
        {
            SendMessageUpwards("OrderOk");
        }
    }
}
