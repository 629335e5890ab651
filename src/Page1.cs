/*
 * Drives a cover page of eight animal clips under the couverture object, each paired with a canvas
 * button, which play one after another in a fixed loop. Every click handler first calls stopAll.
 * It then plays its own clip once and subscribes the next handler to that clip's on_stop_play, so
 * the end of one clip starts the next: vache, lion, ours, dof, cox, zebre, pap, rat, then vache
 * again. Start must run before initGame, because initGame uses the canvas and buttons that Start
 * looks up. initGame wires the buttons, sizes the camera, starts the music loop and schedules
 * lanceAnims to start the loop after four seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GAF.Core;
using GAFInternal.Core;
using I2.Loc;


public class Page1 : SceneBase
{

    GameObject animMC;
    GameObject btZebre, btDof, btLion, btOurs, btPap, btRat, btVache, btCox;
    GameObject zebre, dof, lion, ours, pap, rat, vache, cox;
    GAFMovieClip clip;
    GameObject canvas;

    /// <summary>
    /// Set by musique so that repeated musique(true) calls create the ambiance loop only once.
    /// </summary>
    public bool zikPlaying = false;


    public override void Start()
    {
        base.Start();

        fullScreen();

        canvas = transform.Find("Canvas").gameObject;

        animMC = transform.Find("couverture").gameObject;

        btZebre = canvas.transform.Find("btZebre").gameObject;
        btPap = canvas.transform.Find("btPap").gameObject;
        btRat = canvas.transform.Find("btRat").gameObject;
        btVache = canvas.transform.Find("btVache").gameObject;
        btLion = canvas.transform.Find("btLion").gameObject;
        btOurs = canvas.transform.Find("btOurs").gameObject;
        btDof = canvas.transform.Find("btDof").gameObject;
        btCox = canvas.transform.Find("btCox").gameObject;

        zebre = animMC.transform.Find("zebre").gameObject;
        pap = animMC.transform.Find("pap").gameObject;
        rat = animMC.transform.Find("rat").gameObject;
        vache = animMC.transform.Find("vache").gameObject;
        lion = animMC.transform.Find("lion").gameObject;
        ours = animMC.transform.Find("ours").gameObject;
        dof = animMC.transform.Find("dof").gameObject;
        cox = animMC.transform.Find("cox").gameObject;

        // Selects the app_name clip sequence named by the current I2 Localization language code.
        animMC.transform.Find("app_name").GetChild(0).GetComponent<GAFMovieClip>().setSequence(LocalizationManager.CurrentLanguageCode, true);

        // Each animal clip plays once rather than looping, so it can end and hand over through
        // on_stop_play to the next handler in the loop.
        findMovieClip(zebre).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);
        findMovieClip(pap).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);
        findMovieClip(rat).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);
        findMovieClip(vache).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);
        findMovieClip(lion).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);
        findMovieClip(ours).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);
        findMovieClip(dof).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);
        findMovieClip(cox).GetComponent<GAFMovieClip>().setAnimationWrapMode(GAFWrapMode.Once);

        // Leaves every clip stopped with no chain handler attached until the loop is started.
        stopAll();
    }

    /// <summary>
    /// Resets the page so at most one clip is live: it kills voice and SFX, cancels a pending
    /// lanceAnims, detaches each of the eight chain handlers and stops each clip. Removing a C#
    /// event handler that is not attached does nothing, so this can be called when nothing plays.
    /// </summary>
    private void stopAll()
    {
        ClipSon.killVoix();
        ClipSon.killSFX();
        // A click before the four-second delay cancels the automatic start, so the loop begins
        // from the clicked animal instead.
        CancelInvoke("lanceAnims");
        // Handlers are detached before the clips are stopped, so if stopping raises on_stop_play,
        // no chained handler is left to start another clip.
        findMovieClip(zebre).GetComponent<GAFMovieClip>().on_stop_play -= clicpap;
        findMovieClip(pap).GetComponent<GAFMovieClip>().on_stop_play -= clicrat;
        findMovieClip(rat).GetComponent<GAFMovieClip>().on_stop_play -= clicvache;
        findMovieClip(vache).GetComponent<GAFMovieClip>().on_stop_play -= cliclion;
        findMovieClip(lion).GetComponent<GAFMovieClip>().on_stop_play -= clicours;
        findMovieClip(ours).GetComponent<GAFMovieClip>().on_stop_play -= clicDof;
        findMovieClip(dof).GetComponent<GAFMovieClip>().on_stop_play -= clicCox;
        findMovieClip(cox).GetComponent<GAFMovieClip>().on_stop_play -= cliczebre;

        findMovieClip(zebre).GetComponent<GAFMovieClip>().stop();
        findMovieClip(pap).GetComponent<GAFMovieClip>().stop();
        findMovieClip(rat).GetComponent<GAFMovieClip>().stop();
        findMovieClip(vache).GetComponent<GAFMovieClip>().stop();
        findMovieClip(lion).GetComponent<GAFMovieClip>().stop();
        findMovieClip(ours).GetComponent<GAFMovieClip>().stop();
        findMovieClip(dof).GetComponent<GAFMovieClip>().stop();
        findMovieClip(cox).GetComponent<GAFMovieClip>().stop();
    }

    public override void initGame()
    {
        base.initGame();

        canvas.GetComponent<Canvas>().worldCamera = camScene;

        // After four seconds lanceAnims starts the loop at vache, unless a click has already
        // called stopAll.
        Invoke("lanceAnims", 4f);

        // Lambdas wrap the handlers because they take an IGAFMovieClip parameter, and a click
        // calls them with its default of null.
        btZebre.GetComponent<Button>().onClick.AddListener(() => { cliczebre(); });
        btPap.GetComponent<Button>().onClick.AddListener(() => { clicpap(); });
        btRat.GetComponent<Button>().onClick.AddListener(() => { clicrat(); });
        btVache.GetComponent<Button>().onClick.AddListener(() => { clicvache(); });
        btLion.GetComponent<Button>().onClick.AddListener(() => { cliclion(); });
        btOurs.GetComponent<Button>().onClick.AddListener(() => { clicours(); });
        btDof.GetComponent<Button>().onClick.AddListener(() => { clicDof(); });
        btCox.GetComponent<Button>().onClick.AddListener(() => { clicCox(); });

        camScene.targetTexture = null;
        camScene.orthographic = true;
        // The size grows linearly with screenRatio. A ratio of 1.33333 gives .298, and 1.775
        // (1.33333 + 0.441666) gives .298 + .11 = .408. Ratios outside that range go past either
        // end, because nothing clamps the value.
        camScene.orthographicSize = .298f + 0.11f * ((screenRatio - 1.33333f) / 0.441666f);//et zoom to fit (0 to .11f)

        musique(true);

        // The first chain step calls stopAll, which kills voice, so this instruction stops at four
        // seconds or at the first click if it is still playing.
        ClipSon.create("couverture_instruction", "voix", 1f);
    }


    public void lanceAnims()
    {
        clicvache();
    }
    /// <summary>
    /// Each handler follows the same order. stopAll runs first, so only this clip's handler
    /// survives; then the clip plays; then the next handler is subscribed. Subscribing before
    /// stopAll would get the handler removed again. The optional _Clip lets one method serve as
    /// both an on_stop_play handler and a button action.
    /// </summary>
    public void clicDof(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(dof).GetComponent<GAFMovieClip>().play();
        findMovieClip(dof).GetComponent<GAFMovieClip>().on_stop_play += clicCox;

        ClipSon.killSFX();
        sfx("couverture_dauphin", .5f);
    }
    public void clicCox(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(cox).GetComponent<GAFMovieClip>().play();
        findMovieClip(cox).GetComponent<GAFMovieClip>().on_stop_play += cliczebre;

        ClipSon.killSFX();
        sfx("couverture_coccinelle", .5f);
    }


    public void clicvache(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(vache).GetComponent<GAFMovieClip>().play();
        findMovieClip(vache).GetComponent<GAFMovieClip>().on_stop_play += cliclion;

        ClipSon.killSFX();
        sfx("couverture_vache", .5f);
    }


    public void cliclion(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(lion).GetComponent<GAFMovieClip>().play();
        findMovieClip(lion).GetComponent<GAFMovieClip>().on_stop_play += clicours;

        sfx("couverture_lion", .7f);
    }


    public void cliczebre(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(zebre).GetComponent<GAFMovieClip>().play();
        findMovieClip(zebre).GetComponent<GAFMovieClip>().on_stop_play += clicpap;

        sfx("couverture_zebre", .7f);
    }


    public void clicours(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(ours).GetComponent<GAFMovieClip>().play();
        findMovieClip(ours).GetComponent<GAFMovieClip>().on_stop_play += clicDof;

        sfx("couverture_panda", .7f);
    }


    public void clicrat(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(rat).GetComponent<GAFMovieClip>().play();
        findMovieClip(rat).GetComponent<GAFMovieClip>().on_stop_play += clicvache;

        sfx("couverture_rongeur", .7f);
    }


    public void clicpap(IGAFMovieClip _Clip = null)
    {
        stopAll();

        findMovieClip(pap).GetComponent<GAFMovieClip>().play();
        findMovieClip(pap).GetComponent<GAFMovieClip>().on_stop_play += clicrat;

        sfx("couverture_papillon", .7f);
    }

    /// <summary>
    /// With launch true, it creates the looping ambiance sound only while zikPlaying is false, so a
    /// second call does not stack a second loop. With false, it clears the flag and calls
    /// ClipSon.killSFX.
    /// </summary>
    public void musique(bool launch)
    {
        if (launch)
        {
            if (!zikPlaying)
            {
                zikPlaying = true;
                ClipSon.create("BoucleMusiqueImageries", "ambiance", .05f, true);
            }
        }
        else
        {
            zikPlaying = false;
            ClipSon.killSFX();
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Cancels a still-pending lanceAnims so it cannot fire on this destroyed page.
        CancelInvoke("lanceAnims");
        musique(false);
    }
}
