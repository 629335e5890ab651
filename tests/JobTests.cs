/*
 * Drives each feature of the picture book end to end through GameTest.Run. A test scans a page
 * marker, moves simulated time on with wait commands, taps or drags with click, press, move and
 * release commands, and then checks both the printed log and the live objects. Sounds pulls the
 * played sound names out of that log. The helpers here match those names by whole-name regex, read
 * the interface canvas's fade, and check whether the white fade rectangle is showing. Inside a
 * test, the waits decide which frames have run before each check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    /// <summary>
    /// The pattern is wrapped in ^( )$, so it must match the whole name, and an alternation like
    /// "a|b" is anchored on both sides: "faux[1-5]" counts faux3 but not faux10, because the
    /// trailing 0 fails at $.
    /// </summary>
    static int Count(string[] sounds, string pattern) => sounds.Count(s => Regex.IsMatch(s, "^(" + pattern + ")$"));
    /// <summary>
    /// Reads 0 while the scanner view is up and 1 once an activity is fully shown, as Job01 traces
    /// through a fade.
    /// </summary>
    static float Alpha() => interfGame.instance.GetComponent<CanvasGroup>().alpha;
    /// <summary>
    /// The first Find used as a bool is false when the rectangle is missing, so &amp;&amp; only
    /// reads its colour when it exists; the rectangle counts as shown once its alpha is above 0.
    /// </summary>
    static bool WhiteShown() => Find("WhiteRect") && Find("WhiteRect").GetComponent<Image>().color.a > 0;
    /// <summary>
    /// Takes group 1 of the last match in the whole text; with no match at all, Last throws and the
    /// test fails there.
    /// </summary>
    static string Last(string text, string pattern) => Regex.Matches(text, pattern).Last().Groups[1].Value;

    [Fact]
    public void Job01_ScanLoadsActivityFullScreenWithBackdrop()
    {
        // Before any scan the canvas is fully transparent; 0.2 s after the scan the page has
        // loaded and the fade must be partway, strictly between 0 and 1.
        Assert.Equal(0, Alpha());
        string o = Run("scan page3", "wait 0.2");
        Assert.Contains("load page3", o);
        Assert.True(Alpha() > 0 && Alpha() < 1);
        Run("wait 1");
        // Color has no tolerant equality, so this compares the page3 backdrop tint exactly. The
        // null targetTexture means the page camera draws straight to the screen.
        Assert.Equal(new Color(0.36f, 0.62f, 0.36f), Find("bgPage").GetComponent<SpriteRenderer>().color);
        Assert.Null(Find("Page3").GetComponentInChildren<Camera>().targetTexture);
        Assert.Equal(1, Alpha());
        Assert.NotNull(Find("BoutonReload"));
    }

    [Fact]
    public void Job02_ScannerButtonFadesWhiteAndReturnsToScanner()
    {
        Run("scan page2", "wait 2");
        string o = Run("click BoutonScanner", "wait 0.2");
        // Within 0.2 s the scanner button has played the end transition sound and raised the white
        // rectangle; 1.5 s later the page and its backdrop are gone and the canvas is back at 0.
        Assert.Contains("Commun_Transition_Fin", Sounds(o));
        Assert.True(WhiteShown());
        Run("wait 1.5");
        Assert.Null(Find("Page2"));
        Assert.Null(Find("bgPage"));
        Assert.Equal(0, Alpha());
        // A fresh scan after returning must load again, so going home resets the loader's ignore
        // rule that RuleTests checks.
        Assert.Contains("load page5", Run("scan page5", "wait 1"));
        Assert.NotNull(Find("Page5"));
    }

    [Fact]
    public void Job03_ReloadButtonRestartsActivity()
    {
        Run("scan page2", "wait 8");
        Page2 first = Find("Page2").GetComponent<Page2>();
        string o = Run("click BoutonReload", "wait 0.2");
        Assert.True(WhiteShown());
        o += Run("wait 2");
        Assert.Contains("load page2", o);
        // The Page2 taken before the reload has to read as null afterwards, so the reload
        // destroyed the old page and built a new one rather than reusing it.
        Assert.True(first == null);
        // The first two sounds after the reload are the button click and then the page2 title
        // sound, in that order.
        Assert.Equal(new[] { "Bouton", "ferme_titre" }, Sounds(o).Take(2));
    }

    [Fact]
    public void Job04_RightButtonsAddReplaceRemoveSendAndToggle()
    {
        Run("scan page7", "wait 3");
        Transform droite = interfGame.instance.transform.Find("boutonsDroite");
        // Adding the same button name twice with different sprites must leave one child, wearing
        // the second sprite; the checks come after a 0.1 s wait so the frames have run.
        SceneBase.instance.addBt(1, "a", "playVideo1");
        SceneBase.instance.addBt(1, "b", "playVideo1");
        Run("wait 0.1");
        Assert.Equal("textures/interface/b", droite.Find("playVideo1").GetComponent<Image>().sprite.name);
        Assert.Single(Enumerable.Range(0, droite.childCount), i => droite.GetChild(i).name == "playVideo1");
        Assert.Contains("movie: videos/video1.mp4", Run("click playVideo1"));
        SceneBase.instance.destroyButton("playVideo1");
        Run("wait 0.1");
        Assert.Null(droite.Find("playVideo1"));
        // The fourth argument is the starting state: tglA starts on and playVideo2 starts off, as
        // RuleTests' State checks confirm for the same argument pattern.
        interfGame.instance.addBoutonDroite(1, true, "t", true, "tglA");
        interfGame.instance.addBoutonDroite(2, true, "t", false, "playVideo2");
        Assert.Contains("movie: videos/video2.mp4", Run("click playVideo2/imgOFF", "wait 1"));
        // Switching playVideo2 on through its off image also played its movie, and it turned tglA
        // off, so toggles added this way share one exclusive group.
        Assert.True(droite.Find("playVideo2").Find("imgON").gameObject.activeSelf);
        Assert.False(droite.Find("tglA").Find("imgON").gameObject.activeSelf);
        Assert.True(droite.Find("tglA").Find("imgOFF").gameObject.activeSelf);
    }

    [Fact]
    public void Job05_CoverAnimalsPlayInTurnAndOnTap()
    {
        // Fourteen seconds cover more than one round of the cover animation: the first nine played
        // clips run through the eight animals in order and wrap back to vache.
        string o = Run("scan page1", "wait 14");
        Assert.Contains("BoucleMusiqueImageries (loop)", o);
        var clips = Regex.Matches(o, "gaf: play (\\w+) Default").Select(m => m.Groups[1].Value).Take(9);
        Assert.Equal(new[] { "vache", "lion", "ours", "dof", "cox", "zebre", "pap", "rat", "vache" }, clips);
        o = Run("click btLion");
        // Tapping an animal replays its own clip and plays exactly one sound, its cover line.
        Assert.Contains("gaf: play lion Default", o);
        Assert.Equal(new[] { "couverture_lion" }, Sounds(o));
    }

    [Fact]
    public void Job06_FarmCriesAnsweredThenEnd()
    {
        string o = Run("scan page2", "wait 5"), all = "";
        // n is the cry number logged last. Numbers up to 10 are answered with button bt n, and
        // anything above with btRien.
        int n = int.Parse(Last(o, "ON JOUE LE SON (\\d+)"));
        // Deliberately wrong tap: for n up to 10 the next button is pressed, wrapping 10 to bt1
        // (n=3 gives bt4), and for larger n bt1 is pressed. Either way exactly one faux sound is
        // expected.
        Assert.Equal(1, Count(Sounds(Run(n <= 10 ? "click bt" + (n % 10 + 1) : "click bt1")), "faux[1-5]"));
        // Each answer is tapped twice: the second tap of a right answer is ignored.
        for (int q = 0; q < 17; q++)
        {
            string bt = n <= 10 ? "click bt" + n : "click btRien";
            o = Run(bt, bt, "wait 4");
            all += o;
            // The seventeenth answer is followed by no new cry, so parsing it would make Last
            // throw.
            if (q < 16) n = int.Parse(Last(o, "ON JOUE LE SON (\\d+)"));
        }
        all += Run("wait 2");
        // Seventeen good sounds and no faux over 34 taps show that each doubled right tap scored
        // once and cost nothing.
        Assert.Equal(17, Count(Sounds(all), "good"));
        Assert.Equal(0, Count(Sounds(all), "faux[1-5]"));
        Assert.Contains("ferme_conclusion", Sounds(all));
    }

    [Fact]
    public void Job07_ForestFoodsDraggedOntoAnimal()
    {
        string o = Run("scan page3", "wait 5");
        // The animal in play is the last forest sound heard; the expected foods come from the last
        // "------> " log line split on '/', with blanks dropped, so "miel / noix /" gives miel and
        // noix.
        string animal = Sounds(o).Last(s => s.StartsWith("foret_"));
        string[] foods = Last(o, "------> (.*)").Split('/').Select(s => s.Trim()).Where(s => s != "").ToArray();
        // The wrong food is daim unless daim is wanted, then miel; it is dragged from (200, 312)
        // to (384, 612), the drop point used for the animal.
        string wrong = foods.Contains("daim") ? "miel" : "daim";
        o = Run("press " + wrong + " 200 312", "move 384 612", "release");
        Assert.Equal(1, Count(Sounds(o), "faux[1-5]"));
        o = "";
        foreach (string f in foods) o += Run("press " + f + " 200 312", "move 384 612", "release", "wait 0.1");
        Assert.Equal(foods.Length, Count(Sounds(o), "good"));
        // Each food fed correctly gives one good sound, and its object is gone afterwards.
        Assert.All(foods, f => Assert.Null(Find(f)));
        o = Run("wait 3");
        Assert.Equal(1, Count(Sounds(o), "ok[1-8]"));
        // After 3 s there is one ok sound and a new animal: the lookahead rejects the old name
        // after the six-character "foret_" prefix. A new food line is then logged.
        Assert.Matches("foret_(?!" + animal.Substring(6) + ")", Sounds(o).Last());
        Assert.Matches("------> ", o);
    }

    [Fact]
    public void Job08_ColouringPaintValidateShare()
    {
        Run("scan page4", "wait 4");
        Assert.Contains("SET COULEUR Rouge", Run("click Rouge"));
        Run("click Petit");
        // Paints with red and the small brush by pressing, holding 0.2 s, sliding 17 pixels right
        // and releasing; the crayon loop must sound while the finger is down.
        string o = Run("press - 213 341", "wait 0.2", "move 230 341", "release", "wait 0.1");
        Assert.Contains("coloriage_crayon (loop)", o);
        Texture2D tex = (Texture2D)Find("part").GetComponent<MeshRenderer>().material.mainTexture;
        Color c = tex.GetPixel(48, 48);
        // Texel (48, 48) turned red, (80, 80) stayed untouched white, and (63, 48) stayed pure
        // black. RuleTests shows that pure black texels are never painted.
        Assert.True(c.r > 0.85f && c.g < 0.05f, c.ToString());
        Assert.Equal(new Color(1, 1, 1, 1), tex.GetPixel(80, 80));
        Assert.Equal(new Color(0, 0, 0, 1), tex.GetPixel(63, 48));
        o = Run("click playAnim", "wait 0.5");
        Assert.Contains("gaf: play coloriage anim", o);
        Assert.Contains("coloriage_ambiance_boucle (loop)", o);
        // Playing the animation starts the colouring clip and the ambient loop and removes the
        // object named scene.
        Assert.Null(Find("scene"));
        o = Run("click shareScreen");
        // Sharing prints a path ending in coloriage.png, the title and the message, separated by "
        // | ".
        Assert.Matches("share: .*coloriage.png \\| My colouring \\| Look at the picture I coloured!", o);
    }

    [Fact]
    public void Job09_DayOrNightEachAnimalThenEnd()
    {
        string all = Run("scan page5", "wait 4");
        for (int q = 0; q < 20; q++)
        {
            string o = Run("click BtDiurne");
            // Each animal is answered with Diurne first and with Nocturne only if that was not
            // right, so every question ends with one good sound.
            if (!Sounds(o).Contains("good")) o += Run("click BtNocturne");
            all += o + Run("wait 1.8");
        }
        all += Run("wait 2");
        string[] s = Sounds(all);
        Assert.Equal(20, Count(s, "good"));
        // Across the 20 questions the run must contain exactly ten plop sounds, plus the nocturnal
        // conclusion at the end.
        Assert.Equal(10, Count(s, "Commun_Plop_SFX"));
        Assert.Contains("nocturne_conclusion", s);
    }

    [Fact]
    public void Job10_ClassificationRoundsThenEnd()
    {
        string all = Run("scan page6", "wait 5");
        for (int r = 0; r < 9; r++)
        {
            string o = "";
            // All six images are tapped in each of the nine rounds; the right taps, from 1 to 6,
            // must match the number of images named carre under Canvas.
            for (int i = 1; i <= 6; i++) o += Run("click img" + i);
            int good = Count(Sounds(o), "good");
            Assert.InRange(good, 1, 6);
            Assert.Equal(good, Find("Canvas").GetComponentsInChildren<Image>().Count(im => im.name == "carre"));
            all += o + Run("wait 3");
        }
        all += Run("wait 2");
        Assert.Equal(9, Regex.Matches(all, "lequel de ces annimaux est un").Count);
        // Tapping every image means some round hits a wrong one, so at least one faux is expected
        // over the whole run.
        Assert.True(Count(Sounds(all), "faux[1-5]") > 0);
        Assert.Contains("classification_conclusion", Sounds(all));
    }

    [Fact]
    public void Job11_VideoButtonsPlayMovies()
    {
        Run("scan page7", "wait 4");
        Assert.Contains("movie: videos/video1.mp4", Run("click video1"));
        Assert.Contains("movie: videos/video2.mp4", Run("click video2"));
    }

    [Fact]
    public void Job12_TwoPictureQuizThenEnd()
    {
        string all = Run("scan page8", "wait 4");
        for (int q = 0; q < 11; q++)
        {
            string o = Run("click img1/img1");
            // img1 is tried first and img2 only when img1 was wrong; exactly three faux across the
            // 11 questions means img1 was wrong on exactly three of them.
            if (!Sounds(o).Contains("good")) o += Run("click img2/img2");
            all += o + Run("wait 2.5");
        }
        all += Run("wait 2");
        string[] s = Sounds(all);
        Assert.Equal(11, Count(s, "good"));
        Assert.Equal(3, Count(s, "faux[1-5]"));
        Assert.Contains("quiz_reponse_11", s);
        Assert.Contains("quiz_conclusion", s);
    }

    [Fact]
    public void Job13_FoodChainsPutInOrder()
    {
        string all = Run("scan page9", "wait 4");
        for (int c = 0; c < 4; c++)
        {
            // Snapshots the order before any drag runs. Each item is pressed at screen row 512
            // plus half its local y (local 200 gives row 612), dragged to row 1000 near the top,
            // highest indexOk first.
            foreach (DragOrder d in DragOrder.listDrag.OrderByDescending(d => d.indexOk).ToList())
                all += Run("press " + d.name + " 384 " + (int)(512 + d.transform.localPosition.y / 2), "move 384 1000", "release", "wait 0.5");
            // After the drags, the items' indexOk values must read 0, 1, 2 … in list order.
            Assert.Equal(Enumerable.Range(0, DragOrder.listDrag.Count).Select(i => (float)i), DragOrder.listDrag.Select(d => d.indexOk));
            all += Run("wait 3.5");
        }
        Assert.Equal(4, Count(Sounds(all), "good"));
        Assert.Contains("chaine_conclusion", Sounds(all));
    }

    [Fact]
    public void Job14_WheelsSpinSnapAndPlayPairSound()
    {
        Run("scan page10", "wait 4");
        // A finger moved a pixel up, then two down past the start: every item moves with it.
        Transform wheel = Find("tete").transform;
        // World y of every item on the wheel; a drag should shift all of them by the same amount.
        float[] Ys() => Enumerable.Range(0, wheel.childCount).Select(i => wheel.GetChild(i).position.y).ToArray();
        Run("press tete 384 612", "move 384 613", "wait 0.1");
        float[] before = Ys();
        Run("move 384 611", "wait 0.1");
        // Every item moved down by at most 0.01 units after the second move, so the 2-pixel
        // reversal carried the whole wheel down.
        Assert.All(Ys().Zip(before, (a, b) => a - b), d => Assert.InRange(d, -0.01f, 0));
        Run("release", "wait 3");
        // A 100-pixel upward drag on tete turns it off zebre while queue stays on zebre.
        string o = Run("press tete 384 612", "move 384 712", "release", "wait 3");
        string tete = Find("tete").GetComponent<DragRoulette>().getSelection(), queue = Find("queue").GetComponent<DragRoulette>().getSelection();
        Assert.NotEqual("zebre", tete);
        Assert.Equal("zebre", queue);
        Assert.Contains("demiBouton", Sounds(o));
        // The pair sound joins the two selections in alphabetical order, so tete coq with queue
        // zebre gives bizarres_coq_zebre whichever wheel holds which.
        Assert.Equal("bizarres_" + string.Join("_", new[] { tete, queue }.OrderBy(x => x)), Sounds(o).Last());
    }

    [Fact]
    public void Job15_SoundsSequencesLoopsAndKills()
    {
        bool fin = false;
        ClipSon.create("amb", "ambiance", 1, true);
        ClipSon.create("fx", "sfx");
        ClipSonArray.create("v1", "delay1", "bravo", "loose").finSon = () => fin = true;
        // Only text printed inside Run is returned, and within the first 1.5 s the voice sequence
        // has played v1 alone; the delay1 entry holds back what follows.
        Assert.Equal(new[] { "v1" }, Sounds(Run("wait 1.5")));
        Assert.Null(Find("son_sfx"));
        string[] s = Sounds(Run("wait 3.5"));
        // The bravo and loose entries played as one random ok and one random faux sound. After the
        // sequence ends its finSon has run, while the looping ambiance object is still there.
        Assert.Matches("^ok[1-8]$", s[0]);
        Assert.Matches("^faux[1-5]$", s[1]);
        Assert.True(fin);
        Assert.NotNull(Find("son_ambiance"));
        ClipSonArray.create("v2", "v3").finSon = () => fin = false;
        Run("wait 0.1");
        // The new sequence's finSon would reset fin to false; fin staying true after the kill
        // shows that killing a sequence skips its finSon.
        ClipSonArray.kill();
        ClipSon.KillAmbiance();
        Assert.Empty(Sounds(Run("wait 3")));
        Assert.True(fin);
        Assert.Null(Find("son_voix"));
        Assert.Null(Find("son_ambiance"));
    }

    [Fact]
    public void Job16_SceneHelpers()
    {
        GameObject a = new GameObject("a"), b = new GameObject("b");
        a.AddComponent<SpriteRenderer>();
        b.AddComponent<SpriteRenderer>();
        b.transform.SetParent(a.transform, false);
        a.transform.localPosition = new Vector3(0, 2, 5);
        b.transform.localPosition = new Vector3(0, 1, -5);
        // Layer and order are set down through the child: a, with local z 5, gets 9995, and its
        // child b, with local z -5, gets 10005.
        BGUtils.setZOrder(a, "Front");
        Assert.Equal(new[] { 9995, 10005 }, new[] { a, b }.Select(g => g.GetComponent<Renderer>().sortingOrder));
        Assert.Equal("Front", b.GetComponent<Renderer>().sortingLayerName);
        List<GameObject> list = new List<GameObject> { b, new GameObject("c"), a };
        list.Sort(new YPosComparer());
        // With a at local y 2, b at local y 1 under a, and c at 0, the comparer must order them a,
        // b, c.
        Assert.Equal("a b c", string.Join(" ", list.Select(g => g.name)));
        InitialProperties ip = InitialProperties.CreateComponent(a);
        a.transform.localPosition = new Vector3(9, 9, 9);
        // The initial position is recorded when the component is created, so later moves do not
        // change it.
        Assert.Equal(new Vector3(0, 2, 5), ip.initialPosition);
        a.AddComponent<BoxCollider>().enabled = false;
        MeshCollider mc = b.AddComponent<MeshCollider>();
        b.AddComponent<AlphaMeshColliderCopyColliderEnabled>();
        b.AddComponent<AutoDestruction>().time = 0.5f;
        // The press at (100, 100) comes before IsMoving.start: a 5-pixel move does not count as
        // moving, but a 20-pixel move does.
        Run("press - 100 100");
        IsMoving.start();
        Run("move 105 100");
        Assert.False(IsMoving.hasMoved());
        Run("move 120 100", "release", "wait 0.3");
        Assert.True(IsMoving.hasMoved());
        // By now b's MeshCollider is disabled, as a's BoxCollider is.
        Assert.False(mc.enabled);
        Assert.NotNull(Find("b"));
        // b's 0.5 s self-destruction has not yet fired after the first 0.3 s, and it has fired
        // after another 0.5 s.
        Run("wait 0.5");
        Assert.Null(Find("b"));
    }
}
