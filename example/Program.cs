/*
 * Drives the game from standard input, one command per line. `scan` fires a page marker's
 * `SceneLoader`. `wait` advances frames at 30 per second. `click`, `press`, `move` and `release`
 * replay pointer events on objects found by path. `show` prints the active hierarchy with
 * positions, sprites and colours. `Start` resets the engine and the static state of `SceneLoader`
 * and the pointer, then builds the main scene, so it must run before any `Run`. The fields
 * `pressed` and `markers` are shared across commands.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// The host: builds the main scene, registers the page scenes (Scenes.cs), runs the frame loop
// and plays the camera's marker and the finger from commands read on standard input.
public static class Program
{
    /// <summary>
    /// `pressed` is the object of the last `press`; `move` and `release` send their events to it,
    /// and `release` clears it. `markers` is kept so that `Roots` can reach the main scene through
    /// its `scene`.
    /// </summary>
    static GameObject pressed, markers;

    public static void Main()
    {
        // The scene is built before the first command is read, so even the first line acts on a
        // complete main scene.
        Start();
        string line;
        while ((line = System.Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        // Every piece of static state a previous run may have left is reset here, so calling
        // `Start` again gives a fresh run.
        Engine.Clear();
        SceneLoader.markerFoundLaunchingActivity = false;
        SceneLoader.currentSceneLoader = null;
        pressed = null;
        Input.mousePosition = new Vector3();
        Input.mouseHeld = false;
        // The page builders are registered before the markers that can load their scenes exist.
        Scenes.Register();
        BuildMain();
        // One second: the bar's start-up hide (0.4 s) is over before a page can be scanned.
        for (int i = 0; i < 30; i++) Engine.Frame();
    }

    static void BuildMain()
    {
        // The backdrop starts inactive and is handed to `MainGame` through `bgPage`.
        GameObject bg = new GameObject("bgPage");
        bg.SetActive(false);
        bg.AddComponent<SpriteRenderer>();
        new GameObject("MainGame").AddComponent<MainGame>().bgPage = bg;

        GameObject ui = new GameObject("interface");
        ui.AddComponent<CanvasGroup>();
        GameObject gauche = Child(ui, "boutonsGauche", 0, 0);
        Ui(gauche, "BoutonScanner", -310, -440, 120, true);
        Ui(gauche, "BoutonReload", -170, -440, 120, true);
        GameObject droite = Child(ui, "boutonsDroite", 0, 0);
        GameObject toggle = Child(droite, "BoutonToggleModel", 0, 0);
        Ui(toggle, "imgON", 0, 0, 120, false);
        Ui(toggle, "imgOFF", 0, 0, 120, false);
        // The model toggle and the normal-model button start hidden; only the scanner and reload
        // buttons are visible at first.
        toggle.SetActive(false);
        Ui(droite, "BoutonNormalModel", 0, 0, 120, true).SetActive(false);
        // `Ui` makes a square of 768, then the white rectangle is resized to the full 768 x 1024.
        Ui(ui, "WhiteRect", 0, 0, 768, false).GetComponent<RectTransform>().sizeDelta = new Vector2(768, 1024);
        ui.AddComponent<interfGame>();

        new GameObject("BGSounds").AddComponent<BGSounds>();

        markers = new GameObject("markers");
        // Ten markers are built, each `marker_pageN` holding a child `pageN` that carries a
        // `SceneLoader`.
        for (int i = 1; i <= 10; i++)
            Child(Child(markers, "marker_page" + i, 0, 0), "page" + i, 0, 0).AddComponent<SceneLoader>();
    }

    public static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        // `SetParent` is called with `worldPositionStays` set to false, so the `localPosition`
        // that follows is in the parent's units.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // A UI item: Image and a square RectTransform (for overlap tests), a Button when asked.
    public static GameObject Ui(GameObject parent, string name, float x, float y, float size, bool button)
    {
        GameObject go = Child(parent, name, x, y);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(size, size);
        go.AddComponent<Image>();
        if (button) go.AddComponent<Button>();
        return go;
    }

    public static void Run(string commandLine)
    {
        // A null separator array splits on any whitespace, and empty entries are dropped, so a
        // blank line does nothing.
        string[] a = commandLine.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        // A failure such as `float.Parse` on a bad number is printed with its command, and the
        // loop goes on with the next line.
        try
        {
            if (!Command(a)) System.Console.WriteLine("unknown command: " + commandLine.Trim());
        }
        catch (System.Exception e)
        {
            System.Console.WriteLine("error in '" + commandLine.Trim() + "': " + e.GetType().Name + ": " + e.Message);
        }
    }

    static bool Command(string[] a)
    {
        GameObject go;
        // The key joins the verb and its argument count, for example `press bt 10 20` gives `press
        // 3`, so a wrong argument count falls to `default` as an unknown command.
        switch (a[0] + " " + (a.Length - 1))
        {
            case "scan 1":
                go = Find(a[1]);
                // `Find` has already printed a message if nothing was found; this branch reports
                // an object that exists but has no `SceneLoader`.
                SceneLoader loader = go ? go.GetComponent<SceneLoader>() : null;
                if (loader) loader.OnMarkerFound();
                else if (go) System.Console.WriteLine("no page marker " + a[1]);
                break;
            case "wait 1":
                // `wait 0.5` gives 15 frames, and a zero or negative time gives none. `wait`
                // returns before the shared `Engine.Frame`, so it runs exactly that many frames.
                int frames = (int)System.Math.Round(Num(a[1]) * 30);
                for (int i = 0; i < frames; i++) Engine.Frame();
                return true;
            case "click 1":
                go = Find(a[1]);
                if (go) Click(go);
                break;
            case "press 3":
                // The position and the held flag are set before the handlers run, so a handler
                // reading `Input` sees the new press. A target of `-` holds the mouse without
                // pressing any object.
                Input.mousePosition = new Vector3(Num(a[2]), Num(a[3]), 0);
                Input.mouseHeld = true;
                pressed = a[1] == "-" ? null : Find(a[1]);
                if (pressed) foreach (IPointerDownHandler h in pressed.GetComponents<IPointerDownHandler>()) if (Live(h)) h.OnPointerDown(Pointer());
                break;
            case "move 2":
                Input.mousePosition = new Vector3(Num(a[1]), Num(a[2]), 0);
                // The position is updated even when nothing is pressed, so code polling `Input`
                // still sees the finger move.
                if (pressed) foreach (IDragHandler h in pressed.GetComponents<IDragHandler>()) if (Live(h)) h.OnDrag(Pointer());
                break;
            case "release 0":
                Input.mouseHeld = false;
                if (pressed) foreach (IPointerUpHandler h in pressed.GetComponents<IPointerUpHandler>()) if (Live(h)) h.OnPointerUp(Pointer());
                pressed = null;
                break;
            case "show 0":
            case "show 1":
                Show(a.Length > 1 ? a[1] : null);
                break;
            default:
                return false;
        }
        // Every command except `wait` ends with exactly one frame, so the effects of the events
        // show in the next `show`.
        Engine.Frame();
        return true;
    }

    static float Num(string s)
    {
        // The invariant culture makes `0.5` parse the same way whatever the system locale is.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static PointerEventData Pointer()
    {
        // Each event is new and carries only the current mouse position.
        PointerEventData e = new PointerEventData();
        e.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        return e;
    }

    static bool Live(object handler)
    {
        // A handler that is not a `Behaviour` is always called; a disabled `Behaviour` is skipped.
        Behaviour b = handler as Behaviour;
        return b == null || b.enabled;
    }

    // "a/b/c": the first active object named a, then its active child b, then c.
    static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        // The first segment goes through `GameObject.Find`. Each later segment uses
        // `transform.Find` and must also be `activeInHierarchy`, otherwise the whole path resolves
        // to null.
        GameObject go = GameObject.Find(parts[0]);
        for (int i = 1; go && i < parts.Length; i++)
        {
            Transform t = go.transform.Find(parts[i]);
            go = t && t.gameObject.activeInHierarchy ? t.gameObject : null;
        }
        if (!go) System.Console.WriteLine("no active object " + path);
        return go;
    }

    static void Click(GameObject go)
    {
        // The steps run in the order a real tap has: down, up, the button's `onClick` when it is
        // enabled and interactable, then `OnMouseUp`.
        foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) if (Live(h)) h.OnPointerDown(Pointer());
        foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) if (Live(h)) h.OnPointerUp(Pointer());
        foreach (Button b in go.GetComponents<Button>()) if (b.enabled && b.interactable) b.onClick.Invoke();
        // The guard skips the message if one of the handlers has destroyed the object.
        if (go) go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
    }

    // Every root of the loaded scenes, with the camera of its scene (null for the main scene).
    static Dictionary<GameObject, Camera> Roots()
    {
        Dictionary<GameObject, Camera> roots = new Dictionary<GameObject, Camera>();
        // Roots of the main scene map to a null camera, so `Print` shows their local positions.
        foreach (GameObject r in markers.scene.GetRootGameObjects()) roots[r] = null;
        for (int i = 1; i <= 10; i++)
        {
            // Only the page scenes that are loaded take part.
            Scene sc = SceneManager.GetSceneByName("page" + i);
            if (!sc.IsValid() || !sc.isLoaded) continue;
            Camera cam = null;
            // The camera comes from the first active root that has one in its children, and every
            // root of that scene maps to it.
            foreach (GameObject r in sc.GetRootGameObjects()) if (!cam && r.activeInHierarchy) cam = r.GetComponentInChildren<Camera>();
            foreach (GameObject r in sc.GetRootGameObjects()) roots[r] = cam;
        }
        return roots;
    }

    static void Show(string name)
    {
        Dictionary<GameObject, Camera> roots = Roots();
        if (name == null)
        {
            // With no name, every active root is printed, main scene and loaded pages alike.
            foreach (KeyValuePair<GameObject, Camera> r in roots) if (r.Key && r.Key.activeSelf) Print(r.Key, 0, r.Value);
            return;
        }
        GameObject go = Find(name);
        if (!go) return;
        // The object's top root picks the camera. `TryGetValue` leaves `cam` null for a root that
        // is not in the map, so local positions are printed.
        Transform top = go.transform;
        while (top.parent) top = top.parent;
        Camera cam;
        roots.TryGetValue(top.gameObject, out cam);
        Print(go, 0, cam);
    }

    static void Print(GameObject go, int depth, Camera cam)
    {
        // Each level of depth indents by two spaces.
        string s = new string(' ', depth * 2) + go.name + " ";
        if (cam)
        {
            // ScreenToWorldPoint inverted: the screen pixel where the object's position is seen.
            Vector3 p = go.transform.position, c = cam.transform.position;
            // `k` is screen pixels per world unit: the screen height over the view height. With a
            // 1024-high screen and size 0.298, `k` is about 1718, so an object 0.1 right of the
            // camera on a 768-wide screen prints at x 384 + 172 = 556.
            float k = Screen.height / (2 * cam.orthographicSize);
            s += "(" + N(Screen.width / 2f + (p.x - c.x) * k, "0") + ", " + N(Screen.height / 2f + (p.y - c.y) * k, "0") + ")";
        }
        else s += "(" + N(go.transform.localPosition.x, "0.###") + ", " + N(go.transform.localPosition.y, "0.###") + ")";
        Image img = go.GetComponent<Image>();
        // An `overrideSprite`, when set, is the sprite actually shown, so it wins.
        if (img) s += Look(img.overrideSprite ? img.overrideSprite : img.sprite, img.color);
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr) s += Look(sr.sprite, sr.color);
        Renderer rd = go.GetComponent<Renderer>();
        // A material colour is printed only when it differs from opaque white.
        if (rd && rd.material != null && Col(rd.material.color) != "(1,1,1,1)") s += " material=" + Col(rd.material.color);
        CanvasGroup cg = go.GetComponent<CanvasGroup>();
        if (cg) s += " alpha=" + N(cg.alpha, "0.##");
        System.Console.WriteLine(s);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;
            // Inactive children are skipped together with their whole subtree.
            if (child.activeSelf) Print(child, depth + 1, cam);
        }
    }

    static string Look(Sprite sprite, Color color)
    {
        return (sprite ? " sprite=" + sprite.name : "") + " color=" + Col(color);
    }

    static string Col(Color c)
    {
        // The format `0.##` prints 0.5 as `0.5` and 1 as `1`.
        return "(" + N(c.r, "0.##") + "," + N(c.g, "0.##") + "," + N(c.b, "0.##") + "," + N(c.a, "0.##") + ")";
    }

    static string N(float f, string format)
    {
        return f.ToString(format, CultureInfo.InvariantCulture);
    }
}
