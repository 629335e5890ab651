/*
 * Runs a colouring screen: the user picks a crayon colour and size from objects under "scene",
 * paints by pressing and dragging over the meshes under "animRoot/coloriage", and can then start
 * an animation of the picture. Start gives every child of the coloriage clip one writable copy of
 * the first child's texture. It also attaches click components to the palette and size objects,
 * which call back into setCouleurCrayon and setBrushSize through SceneBase.instance. Update stays
 * idle until initGame sets inited; it then interpolates the pointer path, raycasts each stamp
 * point and lets hitTest write pixels, applying the texture once per frame. playAnim ends painting
 * by setting animPlaying and hiding the palette.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GAF.Core;
using GAFInternal.Core;

public class Coloriage : SceneBase
{
    ////////////////////////////////
    //          VARIABLES         //
    ////////////////////////////////

    private int 						brushSize;
    /// <summary>
    /// Colour stamped by hitTest, taken from couleurs by setCouleurCrayon; the Gomme entry is plain
    /// white, so erasing paints white.
    /// </summary>
    private Color 						activeColor;

    private GameObject 					animRoot;
    private GAFMovieClip 				animColoriage;

    private GameObject 					decors;

    private GameObject 					scene;
    private Dictionary<string, Color> 	couleurs;

    /// <summary>
    /// Last pointer position while the button is held; the zero vector means there is no previous
    /// point, so the first frame of a press paints nothing and only records the position.
    /// </summary>
    private Vector3 					lastMousePos;

    /// <summary>
    /// Set by playAnim; from then on Update no longer paints.
    /// </summary>
    private bool 						animPlaying;

    /// <summary>
    /// Texture written by hitTest during the current frame; it is applied once at the end of
    /// Update's stroke and cleared at the start of the next Update.
    /// </summary>
    private Texture2D					textureColoriage;
    /// <summary>
    /// Writable ARGB32 copy of the picture's texture, shared by every child of the coloriage clip,
    /// so painting on any child writes into this one texture.
    /// </summary>
    private Texture2D					baseText;

    /// <summary>
    /// False until initGame runs; until then Update returns at once, even skipping base.Update.
    /// </summary>
    private bool inited;

    private GameObject					coloriagefond;

    private GAFMovieClip 				coloriage;

    /// <summary>
    /// True while the looping crayon sound exists; coloSFX uses it to create or destroy the loop
    /// only when the state changes.
    /// </summary>
    private bool                        sonJoue;
    private ClipSon                     sonColo;

    ////////////////////////////////
    //            SCENE           //
    ////////////////////////////////

    public override void Start ()
    {
        base.Start();

        animPlaying = false;
        
        if(interfGame.instance)
        {
            addBt(3, "BoutonValide", "playAnim");
            GameObject.Find("btplay").SetActive(false);
        }

        fullScreen();

        scene = transform.Find("scene").gameObject;

        animRoot = transform.Find("animRoot").gameObject;
        {
            // Reads the first child's texture, which GetPixels32 needs to be readable; painting
            // then goes into the copy below and the source texture is left unchanged.
            Texture2D tex = (animRoot.transform.Find("coloriage").GetChild(0).GetComponent<MeshRenderer>().material.mainTexture as Texture2D);

            baseText = new Texture2D(tex.width, tex.height, TextureFormat.ARGB32, false);
            Color32[] pix = tex.GetPixels32();

            baseText.SetPixels32(pix);
            baseText.Apply();
        }
        coloriage = animRoot.transform.Find("coloriage").GetComponent<GAFMovieClip>();
        // Every child gets the same baseText, so all of them draw from and paint into one texture.
        for(int i = 0; i < coloriage.transform.childCount; i++)
        {
                coloriage.transform.GetChild(i).GetComponent<MeshRenderer>().material.mainTexture = baseText;
        }
        
        // Each key names both a colour and a child of scene that acts as its crayon button; Start
        // and setCouleurCrayon look those children up by key, so a key without a matching child
        // makes Find return null and the lookup throws.
        couleurs = new Dictionary<string, Color>();
        couleurs.Add("Fuschia", new Color(246f / 255f, 86f / 255f, 210f / 255f));
        couleurs.Add("Gris", new Color(161f / 255f, 175f / 255f, 190f / 255f));
        couleurs.Add("Marron", new Color(202f / 255f, 139f / 255f, 96f / 255f));
        couleurs.Add("MarronFonce", new Color(116f / 255f, 78f / 255f, 38f / 255f));
        couleurs.Add("Rouge", new Color(227f / 255f, 0f / 255f, 27f / 255f));
        couleurs.Add("Orange", new Color(255f / 255f, 172f / 255f, 48f / 255f));
        couleurs.Add("Chair", new Color(255f / 255f, 188f / 255f, 188f / 255f));
        couleurs.Add("VertFonce", new Color(76f / 255f, 176f / 255f, 63f / 255f));
        couleurs.Add("Jaune", new Color(255f / 255f, 230f / 255f, 53f / 255f));
        couleurs.Add("VertClair", new Color(185f / 255f, 249f / 255f, 35f / 255f));
        couleurs.Add("BleuCiel", new Color(134f / 255f, 227f / 255f, 241f / 255f));
        couleurs.Add("BleuFonce", new Color(50f / 255f, 79f / 255f, 108f / 255f));
        couleurs.Add("Violet", new Color(185f / 255f, 119f / 255f, 248f / 255f));
        couleurs.Add("Gomme", new Color(1f, 1f, 1f));

        foreach (string key in couleurs.Keys)
        {
            // CouleurCrayon passes its object's name to setCouleurCrayon on click, so these
            // objects must be named after the keys.
            scene.transform.Find(key).gameObject.AddComponent<CouleurCrayon>();
        }
        // TailleCrayon sends these object names to setBrushSize.
        scene.transform.Find("Gros").gameObject.AddComponent<TailleCrayon>();
        scene.transform.Find("Moyen").gameObject.AddComponent<TailleCrayon>();
        scene.transform.Find("Petit").gameObject.AddComponent<TailleCrayon>();
    }

    public override void initGame()
    {
        base.initGame();

        inited = true;

        camScene.orthographic = true;

        // Scales the view with the screen ratio: 1.3333 gives 0.298, 1.775 gives 0.298 + 0.11 =
        // 0.408, and the formula continues linearly beyond both.
        camScene.orthographicSize = 0.298f + 0.11f * ((screenRatio - 1.3333334f) / 0.44166666f);

        // Starts with the BleuFonce crayon and the Moyen brush; both calls also play the click
        // sound.
        setCouleurCrayon("BleuFonce");
        setBrushSize("Moyen");

        //instruction
        List<string> sonsToPlay = new List<string>();
        sonsToPlay.Add ("coloriage_titre");
        sonsToPlay.Add ("coloriage_instruction");

        ClipSonArray.create(sonsToPlay);
    }

    /// <summary>
    /// Assigns the named layer to g and, recursively, to every descendant.
    /// </summary>
    void setLayer(GameObject g, string layerName)
    {
        g.layer = LayerMask.NameToLayer(layerName);
        for(int i = 0; i < g.transform.childCount; i++)
        {
            setLayer(g.transform.GetChild(i).gameObject, layerName);
        }
    }
    
    public override void Update ()
    {
        if(!inited) return;
        
        base.Update();

        // Cleared every frame so that only a texture painted during this frame is applied below.
        textureColoriage = null;

        if (animPlaying) return;
        
        // Releasing the button ends the stroke: the next press starts with no previous point, and
        // the crayon loop stops.
        if(!Input.GetMouseButton(0))
        {
            lastMousePos = new Vector3();
            coloSFX(false);
            return;
        }

        // A segment is drawn only when a previous point exists, running from lastMousePos to the
        // current pointer.
        if(lastMousePos != new Vector3())
        {
            Vector3 point = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
            Vector3 dir = point - lastMousePos;

            float dirMagnitude = dir.magnitude;
            // With no movement the current point is stamped once, since the loop below would not
            // run for length zero.
            if(dirMagnitude == 0)
                rayTest(point);
            else {
                Vector3 tempPoint;
                float coef;

                // Stamps are spaced brushSize * modifier screen pixels apart along the segment; on
                // iPhone the spacing doubles.
                float modifier = 0.5f;
                if(Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    modifier = 1f;
                }

                // Walks back from the current point toward lastMousePos without reaching it, since
                // i stays below the length. Example: brushSize 17 and modifier 0.5 give a step of
                // 8.5, so a 40-pixel move stamps at i = 0, 8.5, 17, 25.5 and 34, five stamps.
                for(float i = 0; i < dirMagnitude; i += brushSize * modifier)
                {
                    coef = i / dirMagnitude;

                    tempPoint = new Vector3(point.x - dir.x * coef, point.y - dir.y * coef);
                    rayTest(tempPoint);
                }
            }

            // A single Apply per frame uploads all the SetPixel changes at once; false skips
            // updating mipmaps.
            if(textureColoriage != null)
            {
                textureColoriage.Apply(false);
            }
        }

        lastMousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
    }

    /// <summary>
    /// Clears the flag so the next coloSFX(true) creates a new crayon loop; the clip parameter is
    /// ignored.
    /// </summary>
    private void resetSon(IGAFMovieClip _Clip)
    {
        sonJoue = false;
    }

    ////////////////////////////////
    //          GAMEPLAY          //
    ////////////////////////////////

    private void rayTest(Vector3 pos)
    {
        // RaycastAll returns every collider on the ray, so overlapping meshes under the pointer
        // are all painted.
        RaycastHit[] hits = Physics.RaycastAll(camScene.ScreenPointToRay(pos));

        if (hits.Length == 0)
        {
            coloSFX(false);
            return;
        }

        foreach (RaycastHit hit in hits)
        {
            hitTest(hit);
        }
    }

    private void hitTest(RaycastHit hit)
    {

        // Only meshes with a textured material and a MeshCollider are painted; Unity fills
        // textureCoord only for hits on a MeshCollider.
        Renderer renderer = hit.transform.GetComponent<Renderer> ();
        MeshCollider meshCollider = hit.collider as MeshCollider;

        if (renderer == null || renderer.sharedMaterial == null || renderer.sharedMaterial.mainTexture == null || meshCollider == null)
            return;

        // For the coloriage children this is baseText, assigned in Start.
        Texture2D tex = (renderer.material.mainTexture as Texture2D);
        Vector2 pixelUV = hit.textureCoord;

        List<Vector2> uvs = new List<Vector2>();
        // The mesh UVs bound the stamp: uvs[0].x and uvs[2].x act as the left and right edges, and
        // uvs[3].y and uvs[1].y as the bottom and top, so the mesh needs at least four UVs in that
        // layout.
        hit.transform.gameObject.GetComponent<MeshFilter>().mesh.GetUVs(0, uvs);

        // Turns the hit's UV into pixel coordinates, e.g. UV (0.5, 0.25) on a 512x512 texture
        // gives pixel (256, 128).
        pixelUV.x *= tex.width;
        pixelUV.y *= tex.height;

        // Visits a square of side 2 * brushSize + 1 around the hit pixel; corners beyond the brush
        // radius get a weight of zero below.
        for (int i = (int)pixelUV.x - brushSize; i <= (int)pixelUV.x + brushSize; i += 1)
        {
            for (int j = (int)pixelUV.y - brushSize; j <= (int)pixelUV.y + brushSize; j += 1)
            {
                Color colorPresent = tex.GetPixel(i, j);

                // Only pixels strictly inside this mesh's UV rectangle change, so a stamp near an
                // edge stays within the part of the shared texture this mesh shows.
                if (i > (uvs[0].x * tex.width) && i < (uvs[2].x * tex.width) && j < (uvs[1].y * tex.height) && j > (uvs[3].y * tex.height))
                {
                    // Pixels with every channel at or below 0.2 are left alone, which keeps dark
                    // outlines intact; every palette colour has a channel above 0.2, so painted
                    // pixels can be painted again.
                    if (colorPresent.r > 0.2f || colorPresent.g > 0.2f || colorPresent.b > 0.2f)
                    {
                        float dist = Mathf.Sqrt((i - pixelUV.x) * (i - pixelUV.x) + (j - pixelUV.y) * (j - pixelUV.y));

                        Color tempColor = activeColor;

                        // The weight is 2 - 2 * dist / brushSize, clamped to [0, 1]: full colour
                        // within half the brush size, fading linearly to none at brushSize.
                        // Example with brushSize 17: dist 8.5 gives 1, dist 12.75 gives 0.5, and
                        // dist 17 or more gives 0.
                        float coef = 1.0f - (dist - brushSize / 2f) / (brushSize / 2f);

                        coef = Mathf.Min(1f, Mathf.Max(coef, 0f));

                        // Blends the crayon colour over the present pixel by that weight; alpha
                        // keeps the pixel's own value.
                        tempColor.r = Mathf.Min(1f, Mathf.Max(coef * tempColor.r + colorPresent.r * (1f - coef), 0f));
                        tempColor.g = Mathf.Min(1f, Mathf.Max(coef * tempColor.g + colorPresent.g * (1f - coef), 0f));
                        tempColor.b = Mathf.Min(1f, Mathf.Max(coef * tempColor.b + colorPresent.b * (1f - coef), 0f));
                        tempColor.a = colorPresent.a;

                        tex.SetPixel(i, j, tempColor);
                    }
                }
            }
        }

        // The crayon sound starts on every qualifying hit, even when no pixel changed.
        coloSFX(true);

        // Remembered so that Update applies this texture once the segment is done.
        textureColoriage = tex;
    }

    ////////////////////////////////
    //         UTILITAIRES        //
    ////////////////////////////////

    public void setCouleurCrayon(string coulName)
    {
        // The click sound plays even for an unknown name, which otherwise changes nothing.
        sfx("commun_clic", 1);
        if (couleurs.ContainsKey (coulName)) {
            Debug.Log ("SET COULEUR " + coulName);
            activeColor = couleurs [coulName];
            GameObject eraser = scene.transform.Find ("Gomme").gameObject;

            // The chosen crayon is raised to -16.9 and scaled to 1.03, and all others go to -17.09
            // and 0.85; the eraser is skipped here and is only scaled below, never moved.
            foreach (string key in couleurs.Keys) {
                if (key != "Gomme") {
                    GameObject colo = scene.transform.Find (key).gameObject;

                    if (key != coulName) {
                        colo.transform.localPosition = new Vector3 (colo.transform.localPosition.x, -17.09f);
                        colo.transform.localScale = new Vector3 (0.85f, 0.85f);
                    } else {
                        colo.transform.localPosition = new Vector3 (colo.transform.localPosition.x, -16.9f);
                        colo.transform.localScale = new Vector3 (1.03f, 1.03f);
                    }
                }
            }
            if (coulName != "Gomme") {
                eraser.transform.localScale = new Vector3 (0.85f, 0.85f);
            } else {
                eraser.transform.localScale = new Vector3 (1.05f, 1.05f);
            }
        }
    }

    /// <summary>
    /// Sets the stamp radius in texture pixels, which is also the base stroke spacing in Update:
    /// Gros gives 30, Moyen gives 17, and any other string gives 9 with Petit highlighted.
    /// </summary>
    public void setBrushSize(string size)
    {
        sfx("commun_clic", 1);
        switch(size) {

            case "Gros":
                brushSize = 30;
                setBrushSelected(size, true);
                setBrushSelected("Moyen", false);
                setBrushSelected("Petit", false);
                break;

            case "Moyen":
                brushSize = 17;
                setBrushSelected("Gros", false);
                setBrushSelected(size, true);
                setBrushSelected("Petit", false);
                break;

            default:
                brushSize = 9;
                setBrushSelected("Gros", false);
                setBrushSelected("Moyen", false);
                setBrushSelected("Petit", true);
                break;
        }
    }

    private void setBrushSelected(string size, bool selected)
    {
        GameObject brush = scene.transform.Find(size).gameObject;
        // Unselected size buttons are drawn at half alpha and the selected one opaque.
        float alpha = 0.5f;
        if(selected) alpha = 1f;

        brush.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, alpha);
    }

    /// <summary>
    /// Switches from painting to the finished picture: it swaps the validate button for a photo
    /// button, replaces the instruction sounds with the conclusion, starts the ambiance loop and
    /// hides the palette.
    /// </summary>
    public void playAnim()
    {
        destroyButton("playAnim");
        addBt(3, "BoutonPhoto", "shareScreen");

        ClipSon.killVoix(true);
        ClipSonArray.kill();
        List<string> sonsToPlay = new List<string>();
        sonsToPlay.Add("delay1");
        sonsToPlay.Add ("coloriage_conclusion");

        ClipSonArray.create(sonsToPlay);

        ambiance(true, "coloriage_ambiance_boucle", 0.3f);

        animPlaying = true;

        scene.SetActive(false);

        // Moves and enlarges the picture over half a second while the background appears and the
        // clip loops its anim sequence.
        LeanTween.moveLocal(animRoot, new Vector3(0f, -0.0479f), 0.5f);
        LeanTween.scale(animRoot, new Vector3(1.235f, 1.235f, 1.235f), 0.5f);

        coloriagefond = animRoot.transform.Find("coloriagefond").gameObject;
        coloriagefond.SetActive(true);
        coloriage.setSequence("anim", true);
        coloriage.setAnimationWrapMode(GAFWrapMode.Loop);
    }

    public void shareScreen()
    {
        // Captures a square 85% of the screen width on each side. Example on 1080x1920: w = h =
        // 918, x = 97 - 1 = 96, y = 1556 - 918 = 638, then 638 - 64.26 = 573.74.
        int w = (int)(Screen.width * 0.85f);
        int h = w;

        Rect r = new Rect((int)(Screen.width * 0.09f) - 1, (int)(Screen.height * 0.5f + w * 0.65f) - h, w, h);
        r.y -= h * 0.07f;
        string title = Trad.GetText("coloriage_message_title");
        string txt = Trad.GetText("coloriage_message_content");

        _shareScreen(title, txt, r);
    }

    public override void reloadGame()
    {
        // Stops the ambiance loop started by playAnim before the base class reloads.
        ambiance(false, string.Empty);        
        base.reloadGame();
    }

    private void coloSFX(bool joue)
    {
        // A looping crayon sound while painting, stopped as soon as the crayon stops.
        if (joue && !sonJoue)
            sonColo = ClipSon.create("coloriage_crayon", "sfx", 1f, true);
        else if (!joue && sonJoue && sonColo)
            Destroy(sonColo.gameObject);
        sonJoue = joue;
    }
}

/// <summary>
/// Makes a palette object clickable: Start adds a BoxCollider so Unity sends OnMouseUp, which
/// selects the colour named after the object; this works only while SceneBase.instance is a
/// Coloriage.
/// </summary>
public class CouleurCrayon : MonoBehaviour
{
    private bool btActive = true;

    void Start()
    {
        btActive = true;
        gameObject.AddComponent<BoxCollider>();
    }

    void OnMouseUp()
    {
        (SceneBase.instance as Coloriage).setCouleurCrayon(name);
    }
}
/// <summary>
/// Works like CouleurCrayon, but selects the brush size named after its object.
/// </summary>
public class TailleCrayon : MonoBehaviour
{
    private bool btActive = true;

    void Start()
    {
        btActive = true;
        gameObject.AddComponent<BoxCollider>();
    }

    void OnMouseUp()
    {
        (SceneBase.instance as Coloriage).setBrushSize(name);
    }
}

/// <summary>
/// Starts the animation on click; it adds no collider itself, and OnMouseUp needs one on this
/// object.
/// </summary>
public class PlayColoriage : MonoBehaviour
{
    void OnMouseUp()
    {
        Debug.Log("pouet");
        (SceneBase.instance as Coloriage).playAnim();
    }
}
