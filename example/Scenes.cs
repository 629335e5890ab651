/*
 * Builds each page scene in code. `Register` maps the names `page1` to `page10` to builders in
 * `SceneManager.builders`. Each builder gets an AR camera and a canvas from `Root`, places the
 * objects its page looks up in canvas units through `Group`, `Clip`, `Pencil` and `Program.Ui`,
 * and only then adds the page component, so those objects already exist when the component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GAF.Core;

// The page scenes: each builder makes one root holding the AR camera, a canvas of 1536 x 2048
// units over the whole view (canvas (x, y) is seen at screen (384 + x / 2, 512 + y / 2)), the
// objects the page's code looks up, and last the page's component.
public static class Scenes
{
    /// <summary>
    /// The camera sees 2 x 0.298 world units of height; dividing that by 2048 makes 2048 canvas
    /// units fill it. Canvas y 1024 times `S` gives 0.298, the top edge of the view.
    /// </summary>
    const float S = 2 * 0.298f / 2048;

    public static void Register()
    {
        SceneManager.builders["page1"] = Page1;
        SceneManager.builders["page2"] = Page2;
        SceneManager.builders["page3"] = Page3;
        SceneManager.builders["page4"] = Page4;
        SceneManager.builders["page5"] = Page5;
        SceneManager.builders["page6"] = Page6;
        SceneManager.builders["page7"] = Page7;
        SceneManager.builders["page8"] = Page8;
        SceneManager.builders["page9"] = Page9;
        SceneManager.builders["page10"] = Page10;
    }

    static GameObject Root(string name, out GameObject canvas)
    {
        GameObject root = new GameObject(name);
        Camera cam = Program.Child(root, "Camera", 0, 0).AddComponent<Camera>();
        // The camera sits 0.61 in front of the canvas plane at z 0, the same depth `SimpleDrag`
        // uses in `ScreenToWorldPoint`.
        cam.transform.localPosition = new Vector3(0, 0, -0.61f);
        cam.orthographic = true;
        cam.orthographicSize = 0.298f;
        // The scene first draws into this 768 x 1024 texture; `setSceneToFullScreen` clears
        // `targetTexture` to move it onto the screen.
        cam.targetTexture = new RenderTexture(768, 1024, 24);
        canvas = Program.Child(root, "Canvas", 0, 0);
        canvas.AddComponent<Canvas>();
        canvas.transform.localScale = new Vector3(S, S, S);
        return root;
    }

    // A world-space group scaled like the canvas, so its children are placed in canvas units too.
    static GameObject Group(GameObject parent, string name)
    {
        GameObject go = Program.Child(parent, name, 0, 0);
        go.transform.localScale = new Vector3(S, S, S);
        return go;
    }

    static void Clip(GameObject parent, string name, float x, float y)
    {
        // Each clip object sits at a canvas position and carries a `GAFMovieClip`, which
        // `findMovieClip` looks for.
        Program.Child(parent, name, x, y).AddComponent<GAFMovieClip>();
    }

    static void Page1()
    {
        GameObject canvas, root = Root("Page1", out canvas);
        GameObject couverture = Group(root, "couverture");
        string[] bts = { "btZebre", "btPap", "btRat", "btVache", "btLion", "btOurs", "btDof", "btCox" };
        string[] animals = { "zebre", "pap", "rat", "vache", "lion", "ours", "dof", "cox" };
        for (int i = 0; i < 8; i++)
        {
            // Four columns 180 apart starting at -270, in two rows. For i = 5, x = -270 + 180 =
            // -90 and y = -200. Each button sits at the same spot as its animal clip.
            float x = -270 + i % 4 * 180, y = i < 4 ? 100 : -200;
            Program.Ui(canvas, bts[i], x, y, 150, true);
            Clip(couverture, animals[i], x, y);
        }
        Clip(Program.Child(couverture, "app_name", 0, 380), "titre", 0, 0);
        root.AddComponent<Page1>();
    }

    static void Page2()
    {
        GameObject canvas, root = Root("Page2", out canvas);
        GameObject ferme = Group(root, "ferme");
        for (int i = 1; i <= 10; i++)
        {
            // Same columns, with rows 220 apart going down from 300. For i = 10, x = -270 + 1 ×
            // 180 = -90 and y = 300 - 2 × 220 = -140.
            float x = -270 + (i - 1) % 4 * 180, y = 300 - (i - 1) / 4 * 220;
            Program.Ui(canvas, "bt" + i, x, y, 150, false);
            Clip(ferme, "a" + i, x, y);
        }
        Clip(ferme, "a1bis", -220, 300);
        Program.Ui(canvas, "btRien", 0, -400, 150, false);
        root.AddComponent<Page2>();
    }

    static void Page3()
    {
        GameObject canvas, root = Root("Page3", out canvas);
        string[] foods = { "oeufs", "rongeur", "poisson", "raisin", "grenouille", "feuilles", "noisettes",
            "lezard", "glands", "framboises", "miel", "poule", "daim" };
        // Thirteen items 60 apart from -360 reach 360. Each is 55 wide, so neighbours leave 5-unit
        // gaps between them.
        for (int i = 0; i < foods.Length; i++) Program.Ui(canvas, foods[i], -360 + i * 60, -400, 55, false);
        foreach (string animal in new[] { "ecureuil", "cerf", "ours", "sanglier", "loup", "renard", "belette", "putois", "blaireau" })
            Program.Ui(canvas, "zone_" + animal, 0, 200, 300, false);
        root.AddComponent<Page3>();
    }

    // Colouring: crayons and brush sizes in "scene", the drawing in "animRoot", a play button.
    static void Page4()
    {
        GameObject canvas, root = Root("Coloriage", out canvas);
        GameObject scene = Program.Child(root, "scene", 0, 0);
        // With a scale of 0.015, the 14 crayons from -13 to 13 span about -0.195 to 0.195 world
        // units, at y about -0.256.
        scene.transform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
        string[] crayons = { "Fuschia", "Gris", "Marron", "MarronFonce", "Rouge", "Orange", "Chair", "VertFonce",
            "Jaune", "VertClair", "BleuCiel", "BleuFonce", "Violet", "Gomme" };
        for (int i = 0; i < crayons.Length; i++) Pencil(scene, crayons[i], -13 + i * 2, -17.09f);
        Pencil(scene, "Gros", -4, 17);
        Pencil(scene, "Moyen", 0, 17);
        Pencil(scene, "Petit", 4, 17);

        GameObject animRoot = Program.Child(root, "animRoot", 0, 0);
        GameObject coloriage = Program.Child(animRoot, "coloriage", 0, 0);
        GameObject part = Program.Child(coloriage, "part", 0, 0);
        MeshRenderer mr = part.AddComponent<MeshRenderer>();
        // Each renderer gets its own `Material`, so changing one colour leaves the others
        // untouched.
        mr.material = new Material();
        mr.material.mainTexture = Drawing();
        Mesh mesh = new Mesh();
        // The quad spans ±0.2 and maps to uv 0.25–0.75, the middle half of the texture; triangles
        // 0,1,2 and 0,2,3 cover it.
        mesh.vertices = new[] { new Vector3(-0.2f, -0.2f, 0), new Vector3(-0.2f, 0.2f, 0), new Vector3(0.2f, 0.2f, 0), new Vector3(0.2f, -0.2f, 0) };
        mesh.uv = new[] { new Vector2(0.25f, 0.25f), new Vector2(0.25f, 0.75f), new Vector2(0.75f, 0.75f), new Vector2(0.75f, 0.25f) };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        part.AddComponent<MeshFilter>().mesh = mesh;
        // A `MeshCollider` gives the part a shape that can be hit.
        part.AddComponent<MeshCollider>();
        coloriage.AddComponent<GAFMovieClip>();
        Program.Child(animRoot, "coloriagefond", 0, 0).SetActive(false);

        // `root` is not scaled, so the play button's 0.2, 0.25 are world units.
        Program.Child(root, "btplay", 0.2f, 0.25f).AddComponent<PlayColoriage>();
        root.AddComponent<Coloriage>();
    }

    static void Pencil(GameObject scene, string name, float x, float y)
    {
        Program.Child(scene, name, x, y).AddComponent<SpriteRenderer>().material = new Material();
    }

    // The drawing's texture: white, with a black frame and cross (line art) in the quad's uv square.
    static Texture2D Drawing()
    {
        Texture2D tex = new Texture2D(128, 128);
        for (int x = 0; x < 128; x++)
            for (int y = 0; y < 128; y++)
            {
                // In a 128 texture the uv square is pixels 32–96. The drawing keeps to 34–94, with
                // a 2-pixel frame at 34–35 and 93–94 and a cross on 63–64.
                bool inside = x >= 34 && x <= 94 && y >= 34 && y <= 94;
                bool line = x <= 35 || x >= 93 || y <= 35 || y >= 93 || x == 63 || x == 64 || y == 63 || y == 64;
                tex.SetPixel(x, y, inside && line ? new Color(0, 0, 0, 1) : new Color(1, 1, 1, 1));
            }
        tex.Apply();
        return tex;
    }

    static void Page5()
    {
        GameObject canvas, root = Root("Page5", out canvas);
        Program.Ui(canvas, "imgBIG", 0, 150, 400, false);
        Program.Ui(canvas, "BtDiurne", -200, -350, 200, true);
        Program.Ui(canvas, "BtNocturne", 200, -350, 200, true);
        root.AddComponent<Page5>();
    }

    static void Page6()
    {
        GameObject canvas, root = Root("Page6", out canvas);
        // Two columns at ±180, rows 280 apart going down. For n = 3, x = 180 and y = 280 - 280 =
        // 0.
        for (int n = 0; n < 6; n++) Program.Ui(canvas, "img" + (n + 1), n % 2 == 0 ? -180 : 180, 280 - n / 2 * 280, 220, false);
        root.AddComponent<Page6>();
    }

    static void Page7()
    {
        GameObject canvas, root = Root("Page7", out canvas);
        Program.Ui(canvas, "video1", 0, 200, 300, false);
        Program.Ui(canvas, "video2", 0, -200, 300, false);
        root.AddComponent<Page7>();
    }

    static void Page8()
    {
        GameObject canvas, root = Root("Page8", out canvas);
        // Each image button sits inside a holder of the same name, so `img1/img1` reaches the
        // button.
        Program.Ui(Program.Child(canvas, "img1", 0, 230), "img1", 0, 0, 400, true);
        Program.Ui(Program.Child(canvas, "img2", 0, -230), "img2", 0, 0, 400, true);
        root.AddComponent<Page8>();
    }

    // Food chain: the inactive "prefabs" keeps the bouton prefab from running; its copies run.
    static void Page9()
    {
        GameObject canvas, root = Root("Page9", out canvas);
        GameObject prefabs = Program.Child(root, "prefabs", 0, 0);
        prefabs.SetActive(false);
        GameObject bouton = Program.Ui(prefabs, "bouton", 0, 0, 300, false);
        Program.Ui(bouton, "image", 0, 0, 280, false);
        bouton.AddComponent<DragOrder>();
        Page9 page = root.AddComponent<Page9>();
        page.bouton = bouton;
        // The text asset is loaded from `Resources` under the name `chainealimentaire`.
        page.txtChaine = Resources.Load<TextAsset>("chainealimentaire");
    }

    // Mixed-up animals: two wheels, zebre first so it sits on the selected slot.
    static void Page10()
    {
        GameObject canvas, root = Root("Page10", out canvas);
        foreach (string wheel in new[] { "tete", "queue" })
        {
            // `tete` sits at y 200 and `queue` at y -200. Each wheel stacks its six animals on one
            // spot before `DragRoulette` is added.
            GameObject go = Program.Child(canvas, wheel, 0, wheel == "tete" ? 200 : -200);
            foreach (string animal in new[] { "zebre", "abeille", "cameleon", "coq", "dauphin", "flamant" })
                Program.Ui(go, animal, 0, 0, 200, false);
            go.AddComponent<DragRoulette>();
        }
        root.AddComponent<Page10>();
    }
}
