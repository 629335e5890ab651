/*
 * Sorts a renderer hierarchy by local depth.
 */
using UnityEngine;

public class BGUtils
{
    public static void setZOrder(GameObject go, string sortingLayer = "Default")
    {
        Renderer rend;
        rend = go.GetComponent<Renderer>();
        if (rend)
        {
            // A lower local z draws in front: z 5 gives order 9995 and z 20 gives 9980.
            rend.sortingOrder = 10000 - (int)go.transform.localPosition.z;
            rend.sortingLayerName = sortingLayer;
        }

        // Recursion applies the same layer to every descendant, including those without renderers.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            setZOrder(go.transform.GetChild(i).gameObject, sortingLayer);
        }
    }
}
