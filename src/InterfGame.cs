/*
 * Drives the in-game overlay: a scanner (home) button, a reload button, and a right-hand row of
 * buttons cloned from two template children, all faded through a CanvasGroup. Other code reaches
 * it through the static instance set in Awake. A button click either goes straight to
 * SceneBase.instance as a SendMessage call or passes through transitionWhite. That method fades a
 * white rectangle in, runs the action while the screen is covered, then fades out and re-enables
 * the buttons. killBts and killBhome gate interactivity during these fades, and most methods use
 * child references that Start must find first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class interfGame : MonoBehaviour
{
    public delegate void GoFullScreen();
    public GoFullScreen goFullScreen;

    GameObject whiteRect;

    /// <summary>
    /// Shows or hides every direct child except WhiteRect, whose visibility is left to
    /// transitionWhite.
    /// </summary>
    public void setVisible(bool visible)
    {
        for (int idx=0;idx<this.transform.childCount;idx++)
        {
            if(this.transform.GetChild(idx).name!="WhiteRect")
            this.transform.GetChild(idx).gameObject.SetActive(visible);
        }
    }


    public static interfGame instance;

    private void Awake()
    {
        instance = this;
    

    }
    public GameObject boutonScanner;
    GameObject btReload;


    // Use this for initialization
    private GameObject boutonsGauche, boutonsDroite;
    void Start()
    {
        // Lookups by child name; later calls in Start, such as activeNavActivite, use these
        // references, so they must be set first.
        boutonsGauche = transform.Find("boutonsGauche").gameObject;
        boutonScanner = boutonsGauche.transform.Find("BoutonScanner").gameObject;


        btReload = boutonsGauche.transform.Find("BoutonReload").gameObject;
        btReload.GetComponent<Button>().onClick.AddListener(clicBtReload);

        boutonScanner.GetComponent<Button>().onClick.AddListener(clicboutonScanner);

        boutonsDroite = transform.Find("boutonsDroite").gameObject;
        boutonsDroite.SetActive(false);

        btReload.SetActive(false);

        whiteRect = GameObject.Find("WhiteRect");
        if (whiteRect)
        {
            whiteRect.SetActive(false);
        }
        // Starts hidden: instant sets alpha to 0 at once, and after the 0.4 s tween the whole
        // overlay is deactivated.
        activeNavActivite(false, true);

        CanvasGroup co = this.GetComponent<CanvasGroup>();
        co.alpha = 0;
        killBts(true);
    }



    static System.Action er;
    static System.Action es;
    /// <summary>
    /// Callback given to each toggle built in addBoutonDroite, and only switching a toggle on does
    /// anything. The toggle's GameObject name is the messageFunc it was created with, so that name
    /// is the method called on SceneBase behind the white fade.
    /// </summary>
    public void toggleBt(bool active,GameObject tgl)
    {
        if (active)
        {
            ClipSon.killVoix(true);
            ClipSonArray.kill();

            transitionWhite(() => {
                SceneBase.instance.gameObject.SendMessage(tgl.name);
            });

        }
    }
    public void clicBt(string messageFunc)
    {
        SceneBase.instance.gameObject.SendMessage(messageFunc);
    }

    /// <summary>
    /// Fades the CanvasGroup over 0.4 s. Showing activates the object first so the tween is
    /// visible. Hiding deactivates it only when the tween completes, and with instant the alpha is
    /// forced to 0 so the tween only serves as a timer.
    /// </summary>
    public void activeNavActivite(bool act,bool instant=false)
    {
        CanvasGroup co=this.GetComponent<CanvasGroup>();
        killBts(!act);
        killBhome(!act);

        float dur = .4f;
        if (act)
        {
            this.gameObject.SetActive(true);
            Debug.Log("this visible ----------------");
            boutonScanner.SetActive(true);
            co.alpha = 0;
            LeanTween.value(this.gameObject, (float v) => {
                co.alpha = v;

            }, 0, 1, dur).setEase(LeanTweenType.easeOutSine);

        } else
        {
            if (instant) co.alpha = 0;
            LeanTween.value(this.gameObject, (float v) => {
                if (!instant) co.alpha = v;
            }, 1, 0, dur).setOnComplete(() => {
                Debug.Log("fin visible ----------------"+this.gameObject);
                this.gameObject.SetActive(false);
            });

        }

    }
    /// <summary>
    /// The callback runs only when WhiteRect was found in Start. The buttons stay disabled from the
    /// start of the fade-in until the fade-out ends, 0.8 s in total.
    /// </summary>
    void transitionWhite(System.Action callBack)
    {
        if (whiteRect)
        {
            killBts(true);
            whiteRect.SetActive(true);
            whiteRect.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            LeanTween.alpha(whiteRect.GetComponent<RectTransform>(), 1, .4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
                callBack();

                    LeanTween.alpha(whiteRect.GetComponent<RectTransform>(), 0, .4f).setEase(LeanTweenType.easeInSine).setOnComplete(() => {
                        whiteRect.SetActive(false);
                        killBts(false);
                    });
                });
        }
    }

    public void clicboutonScanner()
    {

        killAllSounds();
        ClipSon.create("Commun_Transition_Fin", "sfx");
        ClipSon.create("Bouton", "sfx");

        // Every overlay control is disabled or hidden before the transition, so nothing can be
        // clicked on the way back home.
        killBhome(true);
        boutonsDroite.SetActive(false);
        btReload.SetActive(false);
        boutonScanner.SetActive(false);
        clearBoutonsDroite();

        transitionWhite(() => {
            MainGame.instance.backHome();
            SceneBase.lauchedFromScanner = true;
            if (SceneBase.instance) SceneBase.instance.SendMessage("backHome");
            
        });

    }
    public void clicBtReload()
    {
        killAllSounds();
        ClipSon.create("Bouton", "sfx");

        clearBoutonsDroite();
        transitionWhite(() => {
            MainGame.instance.reloadGame();
        });

    }
    public void killAllSounds()
    {
        ClipSon.killSFX(false);
        ClipSon.killVoix(false);
        ClipSonArray.kill();
        ClipSon.KillAmbiance();

    }

    /// <summary>
    /// Adds one right-hand button by cloning a template child, first destroying any button with the
    /// same messageFunc name, so a second call replaces the button instead of duplicating it. pos 1
    /// to 3 places toggles at x 72, 212 and 352, and normal buttons at x 122, 262 and 402, in steps
    /// of 140. Any other pos leaves the position as instantiated. Sprites load from Resources at
    /// textures/interface/ plus textureName, and the Push suffix gives the pressed or on image.
    /// </summary>
    public void addBoutonDroite(int pos, bool toggle, string textureName,bool isOn = true, string messageFunc = "")
    {
        Debug.Log("addbt " + messageFunc);
        if (this.boutonsDroite.transform.Find(messageFunc) != null)
        {
            GameObject.Destroy(this.boutonsDroite.transform.Find(messageFunc).gameObject);
        }

        boutonsDroite.SetActive(true);

        GameObject bt;

        if (toggle)
        {

            bt = GameObject.Instantiate(this.boutonsDroite.transform.Find("BoutonToggleModel").gameObject, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0)));
            
            Debug.Log("textures/interface/" + textureName);
            bt.transform.Find("imgOFF").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("textures/interface/" + textureName);
            bt.transform.Find("imgON").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("textures/interface/" + textureName + "Push");
            bt.transform.Find("imgOFF").gameObject.SetActive(true);
            bt.transform.Find("imgON").gameObject.SetActive(false);
            BGToggle.CreateComponent(bt, isOn, "btDroite").clicButton = new BGToggle.ClicButton(toggleBt);

            bt.transform.SetParent(boutonsDroite.transform);

            if (pos == 1)
                bt.transform.localPosition = new Vector3(72, -596, 0);
            else if (pos == 2)
                bt.transform.localPosition = new Vector3(212, -596, 0);
            else if (pos == 3)
                bt.transform.localPosition = new Vector3(352, -596, 0);

            bt.SetActive(true);


        } else
        {

            bt = GameObject.Instantiate(this.boutonsDroite.transform.Find("BoutonNormalModel").gameObject, new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 0, 0)));
            bt.GetComponent<Image>().sprite = Resources.Load<Sprite>("textures/interface/" + textureName);
            Sprite spPush = Resources.Load<Sprite>("textures/interface/" + textureName+"Push");
            SpriteState ss = bt.GetComponent<Button>().spriteState;
            ss.pressedSprite = spPush;
            bt.GetComponent<Button>().spriteState = ss;

            bt.transform.SetParent(boutonsDroite.transform);

            if (pos == 1)
                bt.transform.localPosition = new Vector3(122, -596, 0);
            else if (pos == 2)
                bt.transform.localPosition = new Vector3(262, -596, 0);
            else if (pos == 3)
                bt.transform.localPosition = new Vector3(402, -596, 0);

            bt.SetActive(true);

            bt.GetComponent<Button>().onClick.AddListener(() => {
                clicBt(messageFunc);
            });
        }
        // Naming the clone after messageFunc is what lets toggleBt, destroyButton and the
        // duplicate check find it.
        bt.name = messageFunc;
        // SetParent keeps the world scale by default, so the local scale is reset to 1 under the
        // canvas.
        bt.transform.localScale = new Vector3(1, 1, 1);
    }

    public void destroyButton(string btName) {
        if(boutonsDroite.transform.Find(btName))GameObject.Destroy(boutonsDroite.transform.Find(btName).gameObject);
	}


    public void clearBoutonsDroite()
    {
        // Children are copied to a list first, then all but the two templates are destroyed, so
        // later addBoutonDroite calls can still clone them.
        List<GameObject> goList = new List<GameObject>();

        for (int idx = 0; idx < boutonsDroite.transform.childCount; idx++)
        {
            goList.Add(boutonsDroite.transform.GetChild(idx).gameObject);
        }

        foreach (GameObject go in goList)
        {

            if (go.name != "BoutonToggleModel" && go.name != "BoutonNormalModel")
            {
                Debug.LogWarning("destroy " + go.name);
                GameObject.Destroy(go);

            }

        }
    }


    /// <summary>
    /// kill true disables the toggle group and the reload button, and false re-enables both;
    /// killBhome handles the scanner button separately.
    /// </summary>
    public void killBts(bool kill)
    {

        if (kill)
        {
            BGToggle.kill(boutonsDroite);
        } else
        {
            BGToggle.activeGroup(boutonsDroite);
        }

        btReload.GetComponent<Button>().interactable = !kill;

    }

    public void killBhome(bool kill)
    {
        
        boutonScanner.GetComponent<Button>().interactable  = !kill;
    }

    public void showBtReload()
    {
        Debug.LogWarning("SHOW BT reload");
        btReload.SetActive(true);

    }

    public void hideBtReload()
    {
        Debug.Log("ide reload");
        btReload.SetActive(false);

    }

}
