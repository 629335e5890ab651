/*
 * Checks the finer rules that the jobs rely on, each by driving the running program the way
 * JobTests does. Covered are praise and fail picks that never repeat, toggle groups, button
 * replacement, ordering and classification rounds, wheel pairs, sound sequences and kills, brush
 * reach on the colouring texture, and the rule that ignores scans. Scan loads a page and gives it
 * 1.5 s before the test reaches its SceneBase. F writes coordinates in the invariant culture, so a
 * value like 612.5 keeps its dot on any machine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths the jobs rest on, each driven through the running program.
public class RuleTests : GameTest
{
    static string F(float f) => f.ToString(CultureInfo.InvariantCulture);

    SceneBase Scan(string page)
    {
        Run("scan " + page, "wait 1.5");
        return SceneBase.instance;
    }

    [Fact]
    public void Rules_SoundsUtilsNeverRepeatsLastPick()
    {
        Scan("page8");
        // Each case pairs a direct random pick with the list it draws from and the keyword that
        // stands for it.
        foreach (var (pick, all, key) in new (Func<string>, string[], string)[] {
            (SoundsUtils.randomBravo, SoundsUtils.arrayBravo, "bravo"), (SoundsUtils.randomLoose, SoundsUtils.arrayLoose, "loose") })
        {
            // The keyword and the direct call share the last pick.
            List<string> seq = Enumerable.Range(0, 400).Select(i => i % 3 == 0 ? SoundsUtils.checkIfRandomSound(key) : pick()).ToList();
            // No two neighbouring picks in the 400 may be equal, even where the keyword call and
            // the direct call alternate.
            for (int i = 1; i < seq.Count; i++) Assert.NotEqual(seq[i - 1], seq[i]);
            // Over 400 picks every name in the list turns up, and nothing outside it does.
            Assert.Equal(all.OrderBy(s => s), seq.Distinct().OrderBy(s => s));
        }
        // Anything but the exact keywords comes back unchanged, including "Bravo" with a capital
        // letter.
        foreach (string name in new[] { "Bouton", "ok1", "Bravo", "loose1", "" }) Assert.Equal(name, SoundsUtils.checkIfRandomSound(name));
    }

    [Fact]
    public void Rules_BGToggleGroupsKillAndActiveGroup()
    {
        Scan("page7");
        // Odd-numbered toggles start on; T3 and T4 are then moved into group "autre", leaving T1
        // and T2 together.
        for (int i = 1; i <= 4; i++) interfGame.instance.addBoutonDroite(i, true, "t", i % 2 == 1, "T" + i);
        Run("wait 0.1");
        GameObject droite = Find("boutonsDroite");
        BGToggle T(int i) => Find("T" + i).GetComponent<BGToggle>();
        T(3).groupe = T(4).groupe = "autre";
        // For each toggle, the on image, the off image and isOn must agree with the expected
        // state.
        void State(params bool[] on)
        {
            for (int i = 1; i <= 4; i++)
            {
                Assert.Equal(on[i - 1], T(i).imgON.activeSelf);
                Assert.Equal(!on[i - 1], T(i).imgOFF.activeSelf);
                Assert.Equal(on[i - 1], T(i).isOn);
            }
        }
        State(true, false, true, false);
        Run("click T2/imgOFF");
        // Switching T2 on turned T1 off but left T3 alone, so exclusion stays within a group.
        State(false, true, true, false);
        // The white fade that follows a switch-on kills every toggle until it ends.
        Run("click T1/imgOFF");
        State(false, true, true, false);
        Run("wait 1");
        // Killing "autre" stops T4 from responding, while T1 in the other group still switches on.
        BGToggle.kill(droite, "autre");
        Run("click T4/imgOFF");
        State(false, true, true, false);
        Run("click T1/imgOFF");
        State(true, false, true, false);
        // The 1 s wait lets the white fade started by T1 end before the next toggle checks.
        Run("wait 1");
        BGToggle.kill(droite, "autre");
        // After activeGroup revives "autre", T4 switches on again and turns T3 off, leaving T1 as
        // it was.
        BGToggle.activeGroup(droite, "autre");
        Run("click T4/imgOFF");
        State(true, false, false, true);
    }

    [Fact]
    public void Rules_AddBoutonDroiteReplacesSameNameAndClearSparesModels()
    {
        Scan("page7");
        interfGame ig = interfGame.instance;
        ig.addBoutonDroite(1, false, "a", true, "X");
        Run("wait 0.1");
        // Reusing a name replaces the button rather than adding a second one: X takes sprite b and
        // slot 2, which puts it at local x 262, and Y's toggle takes sprite d on the override
        // sprite of its off image.
        ig.addBoutonDroite(2, false, "b", true, "X");
        ig.addBoutonDroite(1, true, "c", true, "Y");
        ig.addBoutonDroite(3, true, "d", false, "Y");
        Run("wait 0.1");
        Transform d = ig.transform.Find("boutonsDroite");
        List<string> Names() => Enumerable.Range(0, d.childCount).Select(i => d.GetChild(i).name).ToList();
        Assert.Single(Names(), n => n == "X");
        Assert.Single(Names(), n => n == "Y");
        Assert.Equal("textures/interface/b", Find("X").GetComponent<Image>().sprite.name);
        Assert.Equal(262, Find("X").transform.localPosition.x);
        Assert.Equal("textures/interface/d", Find("Y").transform.Find("imgOFF").GetComponent<Image>().overrideSprite.name);
        // One tap on X sends exactly one message, so the replaced button's handler does not fire
        // as well.
        Assert.Single(Regex.Matches(Run("click X"), "SendMessage X "));
        Run("click BoutonReload", "wait 0.1");
        // Reloading clears every added button and keeps only the two model buttons.
        Assert.Equal(new[] { "BoutonNormalModel", "BoutonToggleModel" }, Names().OrderBy(n => n));
    }

    [Fact]
    public void Rules_DragOrderOkOnlyWhenEveryItemAtItsIndex()
    {
        Scan("page9");
        int n = DragOrder.listDrag.Count;
        string Drag(int item, int slot)
        {
            // y is the item's current screen row. to is the row for the slot, at local 526 minus
            // slot × 1020/(n−1): with n=4, slot 0 is row 775 and slot 3 is row 265. It is then
            // pushed 20 pixels further in the direction of travel unless the item is within 1
            // pixel already.
            float y = 512 + Find("bt" + item).transform.localPosition.y / 2, to = 512 + (526 - slot * 1020f / (n - 1)) / 2;
            to += to > y + 1 ? 20 : to < y - 1 ? -20 : 0;
            return Run($"press bt{item} 384 {F(y)}", $"move 384 {F(to)}", "release", "wait 0.5");
        }
        // Last item on top, then the first on top (itself in place, the rest not), then the others
        // one by one: only the drag that completes the order is a success.
        List<(int, int)> steps = new List<(int, int)> { (n - 1, 0), (0, 0) };
        for (int i = 1; i <= n - 2; i++) steps.Add((i, i));
        for (int s = 0; s < steps.Count; s++)
        {
            string[] sounds = Sounds(Drag(steps[s].Item1, steps[s].Item2));
            // Every drop sounds, but good and ok come only on the final step, once every item is
            // at its index.
            Assert.Contains("Commun_Drop_SFX", sounds);
            Assert.Equal(s == steps.Count - 1, sounds.Contains("good"));
            Assert.Equal(s == steps.Count - 1, sounds.Any(x => x.StartsWith("ok")));
        }
        // At the end the items run bt0 to bt(n−1) from top to bottom.
        Assert.Equal(Enumerable.Range(0, n).Select(i => "bt" + i), DragOrder.listDrag.OrderByDescending(x => x.transform.localPosition.y).Select(x => x.name));
    }

    static void Tap(string output, bool good, bool end)
    {
        string[] s = Sounds(output);
        Assert.Equal(good, s.Contains("good"));
        Assert.Equal(!good, s.Any(x => x.StartsWith("faux")));
        Assert.Equal(end, s.Any(x => x.StartsWith("ok")));
    }

    [Fact]
    public void Rules_Page6RoundEndsOnlyWhenAllShownFound()
    {
        Scan("page6");
        Dictionary<string, string[]> groups = ("mammiferes:morse dauphin cerf chauvesouris baleine kangourou|oiseaux:pingouin pie rougegorge autruche coq chouette|" +
            "reptiles:lezard croco cameleon tortuemer serpent tortueterre|amphibiens:tetard grenouille|insectes:papillon coccinelle sauterelle mouche moustique chenille|" +
            "arachnides:araignee scorpion|crustaces:crabe araigneemer langouste|poissons:requin thon anguille raie saumon sole|molusques:moule coquille escargot huitre bulot pieuvre")
            .Split('|').ToDictionary(g => g.Split(':')[0], g => g.Split(':')[1].Split(' '));
        bool multi = false;
        // Runs at least the nine rounds and up to 40, until a round with several right images has
        // been seen.
        for (int r = 0; r < 40 && (r < 9 || !multi); r++)
        {
            string o = "";
            // Waits up to 8 s in 0.1 s steps for the question line. If none comes, for example
            // after the last round, the activity is reloaded and the loop goes on.
            for (int t = 0; t < 80 && !o.Contains("est un "); t++) o += Run("wait 0.1");
            Match m = Regex.Match(o, @"est un (\w+)");
            if (!m.Success) { Run("click BoutonReload"); continue; }
            // Which shown images belong to the asked group, from their sprites.
            ILookup<bool, int> imgs = Enumerable.Range(1, 6).ToLookup(k => groups[m.Groups[1].Value].Contains(Find("img" + k).GetComponent<Image>().sprite.name.Split('/').Last()));
            List<int> good = imgs[true].ToList();
            Assert.NotEmpty(good);
            // One wrong tap first: faux, and the round does not end.
            foreach (int k in imgs[false].Take(1)) Tap(Run("click img" + k), false, false);
            for (int i = 0; i < good.Count; i++)
            {
                Tap(Run("click img" + good[i]), true, i == good.Count - 1);
                if (i > 0 || good.Count == 1) continue;
                // With more than one right image, tapping the first one found again counts as
                // wrong and does not end the round.
                Tap(Run("click img" + good[0]), false, false);
                multi = true;
            }
        }
        Assert.True(multi);
    }

    [Fact]
    public void Rules_Page10FindsPairSoundInEitherOrder()
    {
        Scan("page10");
        Run("wait 2");
        string Spin(string wheel, int slots)
        {
            // tete is pressed at row 612 and queue at row 412; each slot of turn takes a
            // 773.2-pixel drag, and only the three-part pair sounds are kept.
            float y = wheel == "tete" ? 612 : 412;
            string o = Run($"press {wheel} 384 {F(y)}", $"move 384 {F(y + slots * 773.2f)}", "wait 0.1", "release", "wait 1.5");
            return string.Join(",", Sounds(o).Where(s => s.StartsWith("bizarres_") && s.Split('_').Length == 3));
        }
        // Wheels: zebre, abeille, cameleon, coq, dauphin, flamant; both start on zebre.
        foreach (var (wheel, slots, pair) in new[] { ("queue", 1, "abeille_zebre"), ("tete", 1, "abeille_abeille"), ("queue", -1, "abeille_zebre"),
            ("tete", 2, "coq_zebre"), ("queue", 4, "coq_dauphin"), ("tete", 2, "dauphin_flamant") })
            Assert.Equal("bizarres_" + pair, Spin(wheel, slots));
    }

    [Fact]
    public void Rules_ClipSonArrayDelayFinSonOnceAndKill()
    {
        Scan("page7");
        Run("wait 3");
        int fins = 0;
        ClipSonArray.create("s1", "delay2", "s2").finSon = () => fins++;
        string a = Run("wait 2.5"), b = Run("wait 1");
        // The delay2 entry holds s2 back by about 2 s, and finSon fires only after the last entry
        // has finished, and only once.
        Assert.Equal(new[] { "s1" }, Sounds(a));
        Assert.Equal(new[] { "s2" }, Sounds(b));
        Assert.Equal(0, fins);
        Run("wait 2");
        Assert.Equal(1, fins);
        ClipSonArray c = ClipSonArray.create(new List<string> { "s3", "delay0.5", "s4" });
        c.finSon = () => fins++;
        Assert.Equal(new[] { "s3" }, Sounds(Run("wait 0.5")));
        ClipSonArray.kill();
        Run("wait 0.04");
        // Within 0.04 s of the kill, the sequence and the voice object are gone; nothing plays
        // afterwards, and fins stays 1, so the kill did not run finSon.
        Assert.True(!c && !Find("son_voix"));
        Assert.Empty(Sounds(Run("wait 4")));
        Assert.Equal(1, fins);
    }

    [Fact]
    public void Rules_ColoriageKeepsLineArtAndUvRegionBrushSizes()
    {
        Coloriage page = (Coloriage)Scan("page4");
        Texture2D tex = (Texture2D)Find("part").GetComponent<MeshRenderer>().material.mainTexture;
        Color32[] before = tex.GetPixels32();
        const float cx = 40.5f, cy = 50.5f;
        // Maps a texel coordinate to a screen pixel around mid: texel 40.5 gives 384 + (8.5/160 −
        // 0.2) × 1024/0.596, about 131.65.
        float Px(float p, float mid) => mid + ((p - 32) / 160f - 0.2f) * 1024 / 0.596f;
        // Painted means neither pure white nor pure black.
        bool Painted(int x, int y) { Color c = tex.GetPixel(x, y); return c.r + c.g + c.b < 2.99f && c.r + c.g + c.b > 0; }
        // After setBrushSize("Autre"), Petit still shows as selected, and the first pass checks
        // that the brush paints at Petit's reach.
        page.setBrushSize("Autre");
        foreach (var (name, size) in new[] { ("Petit", 9), ("Moyen", 17), ("Gros", 30) })
        {
            if (size > 9) Run("click " + name);
            foreach (string b in new[] { "Petit", "Moyen", "Gros" })
                Assert.Equal(b == name ? 1f : 0.5f, Find(b).GetComponent<Renderer>().material.color.a);
            Run($"press - {F(Px(cx, 384))} {F(Px(cy, 512))}", "wait 0.1", "release");
            // Passes go from small to large, so the rightmost painted texel on row 50 is each
            // pass's own reach: for Petit, 9 past 40.5 gives a texel in 47.5 to 49.5.
            Assert.InRange(Enumerable.Range(0, 128).Where(x => Painted(x, 50)).Max() - cx, size - 1.5f, size);
        }
        Color32[] after = tex.GetPixels32();
        for (int i = 0; i < after.Length; i++)
        {
            int x = i % 128, y = i / 128;
            bool line = before[i].r + before[i].g + before[i].b == 0, outside = x <= 32 || x >= 96 || y <= 32 || y >= 96;
            // Pure black texels, and texels on or outside the 32 to 96 border, keep their colour
            // through all the painting.
            if (line || outside) Assert.Equal(before[i], after[i]);
        }
        Assert.True(Painted(33, 50) && Painted(40, 33) && Painted(36, 36) && Painted(65, 50));
    }

    [Fact]
    public void Rules_SceneLoaderIgnoresSecondMarkerUntilBackHome()
    {
        string o = Run("scan page2", "wait 1.5", "scan page3", "wait 1.5", "scan page2", "wait 1");
        // While page2 is shown, a scan of page3 and a repeat scan of page2 are both ignored, so
        // only one load is printed.
        Assert.Single(Regex.Matches(o, "load page"));
        Assert.True(Find("Page2") && !Find("Page3"));
        Assert.Equal("page2", SceneBase.instance.sceneName);
        // After going home with the scanner button, the next scan loads page3 and page2 is gone.
        o = Run("click BoutonScanner", "wait 1.5", "scan page3", "wait 1.5");
        Assert.Contains("load page3", o);
        Assert.True(Find("Page3") && !Find("Page2"));
        Assert.Equal("page3", SceneBase.instance.sceneName);
    }

    [Fact]
    public void Rules_ClipSonKillsStopOnlyTheirType()
    {
        Scan("page7");
        Run("wait 3");
        ClipSon amb = ClipSon.create("amb", "ambiance", 1, true);
        Run("wait 2");
        Assert.True(amb && amb.GetComponent<AudioSource>().isPlaying);
        ClipSon v = ClipSon.create("v", "voix"), s = ClipSon.create("s", "sfx");
        // Each kill removes only its own kind: killVoix leaves the effect and the ambiance,
        // killSFX leaves the ambiance, and KillAmbiance leaves a new voice and effect. Each check
        // waits 0.04 s for the removal.
        ClipSon.killVoix();
        Run("wait 0.04");
        Assert.True(!v && s && amb);
        ClipSon.killSFX();
        Run("wait 0.04");
        Assert.True(!s && amb);
        v = ClipSon.create("v", "voix");
        s = ClipSon.create("s", "sfx");
        ClipSon.KillAmbiance();
        Run("wait 0.04");
        Assert.True(!amb && v && s);
        // A fading kill lets the effect fade out quickly, still leaving the voice.
        ClipSon.killSFX(true);
        Run("wait 0.1");
        // With fading, the effect is still there 0.1 s later at reduced volume and is gone after a
        // further 0.4 s.
        Assert.True(s && v && s.GetComponent<AudioSource>().volume < 1);
        Run("wait 0.4");
        Assert.True(!s && v);
    }
}
