/*
 * Runs a vertical wheel picker: its children are stacked ySpacing apart, dragging scrolls them all
 * together, and they wrap around so the list repeats endlessly. yscroll holds the total scroll,
 * and moveDraggables places each child at its recorded start height plus yscroll. Update follows
 * the pointer while it is pressed, then lets the wheel coast with decaying speed and tweens
 * yscroll to the nearest multiple of ySpacing, sending tac and itemSelected upwards. getSelection
 * then names the child that sits back at its original local height.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DragRoulette : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{

    private List<GameObject> listDrag;
    /// <summary>
    /// World y of the pointer on the previous frame; each Update adds the change since then to
    /// yscroll.
    /// </summary>
    private float startDragY;
    private float lastInitPos;
    private bool dragging;
    private float ySpacing = 0.45f;
    private Vector3 mp;
    /// <summary>
    /// Total scroll offset in world units, applied to every child.
    /// </summary>
    private float yscroll;
    /// <summary>
    /// Last per-frame scroll change, kept after release as the coasting speed.
    /// </summary>
    private float speed;
    /// <summary>
    /// False from a press until the wheel has snapped; once it is true, Update does nothing while
    /// not dragging.
    /// </summary>
    private bool snaped = true;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            initDrag(transform.GetChild(i).gameObject, i);
        }

        dragging = false;
    }

    public void initDrag(GameObject g, int i)
    {
        if (listDrag == null)
        {
            listDrag = new List<GameObject>();
            
        }

        listDrag.Add(g);

        float startY = g.transform.position.y;
        float localY = g.transform.localPosition.y;

        // Child i moves i * ySpacing below its own position, e.g. a child at y 0 with i = 2 goes
        // to -0.9; that height and the original local y are stored in InitialProperties.
        g.transform.position = new Vector3(g.transform.position.x, -i * ySpacing + startY, g.transform.position.z);

        JSONObject infos = new JSONObject();

        infos.AddField("startY", g.transform.position.y);
        infos.AddField("localY", localY);

        InitialProperties.CreateComponent(g, infos);
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        mp = eventData.position;
    }

    public void moveDraggables()
    {
        
        if (yscroll < 0)
        {
            // Keeps yscroll positive; the wrap below holds for any value.
            yscroll += ySpacing * listDrag.Count;
        }

        // Each child wraps within a band ySpacing * count high, starting at -ySpacing. Example
        // with 4 children (band 1.8): y = 1.5 gives Repeat(1.95, 1.8) - 0.45 = 0.15 - 0.45 = -0.3.
        for (int i = 0; i < listDrag.Count; i++)
        {
            float startY = listDrag[i].GetComponent<InitialProperties>().infos["startY"].f;
            float y = yscroll + startY;
            listDrag[i].transform.position = new Vector3(listDrag[i].transform.position.x, (Mathf.Repeat(y + ySpacing, ySpacing * listDrag.Count) - ySpacing), listDrag[i].transform.position.z);
        }


    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ClipSon.killSFX(true);

        mp = eventData.position;
        // Records where the press starts in world space, at depth 0.61.
        startDragY = SceneBase.instance.camScene.ScreenToWorldPoint(new Vector3(mp.x, mp.y, 0.61f)).y;

        dragging = true;

        // Cancels a running snap tween, and clearing snaped lets Update coast and snap again after
        // release.
        LeanTween.cancel(gameObject);
        snaped = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        dragging = false;
    }

    public string getSelection()
    {
        for (int i = 0; i < listDrag.Count; i++)
        {
            // Destroyed children are skipped; the first child within 2 units of its original local
            // height is the selection, and the string "null" is returned when no child is.
            if(listDrag[i])
                if (Mathf.Abs(listDrag[i].transform.localPosition.y - listDrag[i].GetComponent<InitialProperties>().infos["localY"].f) < 2)
                    return listDrag[i].name;

        }
        return "null";
    }

    void Update()
    {
        if (dragging)
        {

            var sp = SceneBase.instance.camScene.ScreenToWorldPoint(new Vector3(mp.x, mp.y, 0.61f)).y;

            speed = sp - startDragY;

            yscroll += speed;

            startDragY = sp;

            moveDraggables();
        }
        else
        {
            if(!snaped)
            {
                // While coasting, speed shrinks by 8% each frame and stops once it is no more than
                // 0.015; a wheel released at 0.1 coasts for 23 frames.
                if (Mathf.Abs(speed) > 0.015f)
                {
                    speed *= 0.92f;
                    yscroll += speed;
                    moveDraggables();
                    // tac is sent when the remainder of yscroll by ySpacing is smaller than this
                    // frame's step, which happens near each multiple of ySpacing.
                    if (yscroll % ySpacing < Mathf.Abs(speed))
                    {
                        SendMessageUpwards("tac", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    snaped = true;
                    float startScroll = yscroll;
                    // Nearest multiple of ySpacing, e.g. yscroll 1.0 gives round(2.22) = 2, so
                    // 0.9.
                    float closest = Mathf.Round(yscroll / ySpacing) * ySpacing;

                    // Tweens yscroll to that multiple over 0.2 seconds, repositioning the children
                    // at each step, and then reports the stop.
                    LeanTween.value(gameObject, delegate (float v)
                    {
                        yscroll = startScroll + (closest - startScroll) * v;
                        moveDraggables();
                    }
                    , 0, 1, 0.2f).setOnComplete(delegate ()
                    {
                        SendMessageUpwards("tac", SendMessageOptions.DontRequireReceiver);
                        SendMessageUpwards("itemSelected", this, SendMessageOptions.DontRequireReceiver);
                    });
                }
            }
        }
    }
}
