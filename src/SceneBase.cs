/*
 * Base for the activity scenes. `Awake` sets the static `instance`, and `Start` finds the camera
 * and the screen ratio. `fullScreen` or `goFullScreen` waits for the end of the frame, then
 * `setSceneToFullScreen` shows the navigation and reload buttons and calls `initGame`, which
 * subclasses override. Shared helpers find objects by name, play sounds through `ClipSon`, test
 * overlaps, mark picks with squares and share a screenshot.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;

/// <summary>
/// Base of every activity scene: the scene goes full screen over its page, starts its game, and
/// offers the helpers the pages share (sounds, lookups, right-hand buttons, the good-answer burst).
/// </summary>
public class SceneBase : MonoBehaviour
{
    /// <summary>
    /// This holds the scene whose `Awake` ran last.
    /// </summary>
    public static SceneBase instance;
    public static bool lauchedFromScanner;

    public string sceneName;
    public Camera camScene;
    public float screenRatio;

    List<GameObject> carres = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    public virtual void Start()
    {
        camScene = GetComponentInChildren<Camera>();
        // Height over width, for example 1024 / 768 ≈ 1.333.
        screenRatio = (float)Screen.height / Screen.width;
    }

    public virtual void Update()
    {
    }

    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// Without MainGame nothing sends goFullScreen, so the scene goes full screen by itself.
    /// </summary>
    public void fullScreen()
    {
        if (!MainGame.instance)
            StartCoroutine(animSceneToFullScreen());
    }

    void goFullScreen()
    {
        StartCoroutine(animSceneToFullScreen());
    }

    public IEnumerator animSceneToFullScreen()
    {
        yield return new WaitForEndOfFrame();
        setSceneToFullScreen();
    }

    public void setSceneToFullScreen()
    {
        // The camera leaves the page's render texture and draws on the whole screen.
        camScene.targetTexture = null;
        if (interfGame.instance)
        {
            interfGame.instance.activeNavActivite(true);
            interfGame.instance.showBtReload();
        }
        initGame();
    }

    public virtual void initGame()
    {
    }

    void backHome()
    {
        // This cancels only the invokes and coroutines of this component.
        CancelInvoke();
        StopAllCoroutines();
    }

    public virtual void reloadGame()
    {
        SceneLoader.currentSceneLoader.ReloadScene();
    }

    public void setOrthoCam()
    {
        camScene.orthographic = true;
        // A ratio of 1.33333 keeps 0.298; a ratio of 1.775 (1.33333 + 0.441666) gives 0.298 + 0.11
        // = 0.408.
        camScene.orthographicSize = .298f + 0.11f * ((screenRatio - 1.33333f) / 0.441666f);
    }

    public GameObject fic(string goName)
    {
        // The search is depth first over the roots in order and returns the first name match.
        // `fic` walks `GetChild`, which also reaches inactive objects.
        foreach (GameObject root in gameObject.scene.GetRootGameObjects())
        {
            Transform found = fic(root.transform, goName);
            if (found) return found.gameObject;
        }
        return null;
    }

    Transform fic(Transform t, string goName)
    {
        if (t.name == goName) return t;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform found = fic(t.GetChild(i), goName);
            if (found) return found;
        }
        return null;
    }

    public GameObject findMovieClip(GameObject go)
    {
        // `go` must have a `GAFMovieClip` on itself or a child.
        return go.GetComponentInChildren<GAFMovieClip>().gameObject;
    }

    public void sfx(string soundName, float volume = 1)
    {
        ClipSon.create(soundName, "sfx", volume);
    }

    public void ambiance(bool on, string soundName, float volume = 1)
    {
        if (on)
            ClipSon.create(soundName, "ambiance", volume, true);
        else
            ClipSon.KillAmbiance();
    }

    public void trace(string text)
    {
        Debug.Log(text);
    }

    public void pouf(Vector3 position, bool withSound)
    {
        GameObject go = new GameObject("pouf");
        // The burst is parented to the scene, and `position` is local to it.
        go.transform.SetParent(transform, false);
        go.transform.localPosition = position;
        go.AddComponent<AutoDestruction>();
        if (withSound) sfx("good");
    }

    public void bad()
    {
        ClipSon.create("loose", "voix");
    }

    public void goHome(GameObject go)
    {
        InitialProperties ip = go.GetComponent<InitialProperties>();
        // `go` needs `InitialProperties`, which `SimpleDrag.CreateComponent` adds to its dragged
        // object.
        go.transform.localPosition = ip.initialPosition;
        go.transform.localRotation = ip.initialRotation;
        go.transform.localScale = ip.initialScale;
    }

    public bool isOverlape(GameObject a, GameObject b)
    {
        Vector3 pa = a.transform.position, pb = b.transform.position;
        Vector2 sa = worldSize(a), sb = worldSize(b);
        // An axis-aligned box test on centres. Widths 2 and 2 with centres 1.5 apart overlap; 2
        // apart they only touch and don't count.
        return Mathf.Abs(pa.x - pb.x) < (sa.x + sb.x) / 2 && Mathf.Abs(pa.y - pb.y) < (sa.y + sb.y) / 2;
    }

    Vector2 worldSize(GameObject go)
    {
        // A `RectTransform` is required; `lossyScale` brings in the canvas scale, and `Abs` keeps
        // mirrored objects positive.
        Vector2 size = go.GetComponent<RectTransform>().sizeDelta;
        Vector3 scale = go.transform.lossyScale;
        return new Vector2(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y));
    }

    public void selectImageCarre(GameObject go)
    {
        GameObject carre = new GameObject("carre");
        carre.transform.SetParent(go.transform, false);
        carre.AddComponent<Image>().sprite = Resources.Load<Sprite>("textures/classification/carre");
        // Each square is recorded so that `destroyAllCarres` can remove them all at once.
        carres.Add(carre);
    }

    public void destroyAllCarres()
    {
        foreach (GameObject carre in carres)
            Destroy(carre);
        carres.Clear();
    }

    public void addBt(int pos, string textureName, string messageFunc)
    {
        interfGame.instance.addBoutonDroite(pos, false, textureName, true, messageFunc);
    }

    public void destroyButton(string btName)
    {
        interfGame.instance.destroyButton(btName);
    }

    public void _shareScreen(string title, string text, Rect rect)
    {
        StartCoroutine(shareScreenEndOfFrame(title, text, rect));
    }

    IEnumerator shareScreenEndOfFrame(string title, string text, Rect rect)
    {
        // The screen can only be read once the frame has been drawn.
        yield return new WaitForEndOfFrame();
        // RGB24 without mipmaps; the rectangle is read into the texture's corner.
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        tex.Apply();
        // Each share overwrites the same `coloriage.png`.
        string path = Path.Combine(Application.persistentDataPath, "coloriage.png");
        File.WriteAllBytes(path, tex.EncodeToPNG());
        ShareSheet.Share(path, title, text);
    }
}
