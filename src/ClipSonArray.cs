using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays a list of voices one after the other; "delayX" waits X seconds. finSon is called once
/// at the end.
/// </summary>
public class ClipSonArray : MonoBehaviour
{
    static List<ClipSonArray> arrays = new List<ClipSonArray>();

    public System.Action finSon;
    List<string> sons;
    ClipSon voix;

    public static ClipSonArray create(params string[] sons)
    {
        return create(new List<string>(sons));
    }

    public static ClipSonArray create(List<string> sons)
    {
        GameObject go = new GameObject("ClipSonArray");
        ClipSonArray csa = go.AddComponent<ClipSonArray>();
        csa.sons = sons;
        arrays.Add(csa);
        csa.StartCoroutine(csa.playAll());
        return csa;
    }

    IEnumerator playAll()
    {
        foreach (string son in sons)
        {
            // At least a frame per item, which also lets the caller set finSon after create.
            yield return null;
            if (son.StartsWith("delay"))
            {
                yield return new WaitForSeconds(float.Parse(son.Substring(5), CultureInfo.InvariantCulture));
            }
            else
            {
                voix = ClipSon.create(son, "voix");
                while (voix && voix.GetComponent<AudioSource>().isPlaying)
                    yield return null;
            }
        }
        arrays.Remove(this);
        Destroy(gameObject);
        if (finSon != null) finSon();
    }

    public static void kill()
    {
        foreach (ClipSonArray csa in arrays)
        {
            if (!csa) continue;
            csa.StopAllCoroutines();
            if (csa.voix) Destroy(csa.voix.gameObject);
            Destroy(csa.gameObject);
        }
        arrays.Clear();
    }
}
