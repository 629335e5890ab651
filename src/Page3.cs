/*
 * Runs a matching game in which, for each of nine shuffled animals, the player drags every food
 * that allDict lists for it onto that animal's zone. initGame turns each food in listBouffe into a
 * SimpleDrag. askQuestion shows all the foods and disables dragging until the animal's sound ends,
 * when deblok enables it. testUp counts right drops in nok. When nok reaches the list length, it
 * advances numQuestion and asks again after a bravo, ending with finJeu after the ninth animal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using GAF.Core;

public class Page3 : SceneBase
{
    GameObject canvas;

    List<int> listQuestions = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
    List<string> listBouffe = new List<string> { "oeufs", "rongeur", "poisson", "raisin", "grenouille", "feuilles", "noisettes",
        "lezard", "glands", "framboises", "miel", "poule", "daim" };
    List<string> listAnimaux = new List<string> { "ecureuil", "cerf", "ours", "sanglier", "loup", "renard", "belette", "putois", "blaireau"};

    GameObject zone;

    int numQuestion = 1;

    int nok;

    bool kill = true;

    /// <summary>
    /// Maps each animal to the foods that count as right for it. Every food named here is in
    /// listBouffe, so each one can be dragged.
    /// </summary>
    Dictionary<string, List<string>> allDict;

    public override void Start()
    {
        base.Start();

        fullScreen();

        canvas = transform.Find("Canvas").gameObject;

        canvas.GetComponent<Canvas>().worldCamera = camScene;

        allDict = new Dictionary<string, List<string>>();
        allDict.Add("ecureuil", new List<string> { "glands", "noisettes" });
        allDict.Add("cerf", new List<string> { "glands", "feuilles" });
        allDict.Add("ours", new List<string> { "miel", "framboises", "poisson", "rongeur", "raisin" });
        allDict.Add("sanglier", new List<string> { "glands", "framboises", "feuilles", "rongeur", "grenouille", "oeufs", "lezard" });
        allDict.Add("loup", new List<string> { "daim", "rongeur", "poule", "raisin" });
        allDict.Add("renard", new List<string> { "poule", "rongeur", "raisin", "framboises" });
        allDict.Add("belette", new List<string> { "oeufs", "rongeur", "lezard" });

        allDict.Add("putois", new List<string> { "grenouille", "poisson", "poule" });
        allDict.Add("blaireau", new List<string> { "glands", "grenouille", "lezard", "poule" });
    }

    public override void initGame()
    {
        base.initGame();

        canvas.GetComponent<Canvas>().worldCamera = camScene;

        listQuestions.Shuffle(5);

        for (int i = 0; i < listBouffe.Count; i++)
        {
            GameObject fic_item = fic(listBouffe[i]);
            SimpleDrag drag = SimpleDrag.CreateComponent(fic_item, fic_item, true, Selectable.Transition.None);

            drag.onBtDown = downDrag;
            drag.onBtUp = testUp;
            drag.active(false);
        }
        
        ClipSonArray clips = ClipSonArray.create("foret_titre", "delay0.5", "foret_instruction");
        clips.finSon = askQuestion;
    }







    void askQuestion()
    {
        // numQuestion is 1-based, so the call made when it reaches 10 ends the game.
        if (numQuestion == listAnimaux.Count + 1)
        { 
            finJeu();
            return;
        }

        nok = 0;
        activeDrags(false);

        // listQuestions holds 1-based positions into listAnimaux, so a value of 3 picks ours.
        string item = listAnimaux[listQuestions[numQuestion - 1] - 1];

        ClipSonArray clips = ClipSonArray.create("foret_" + item);
        clips.finSon = deblok;

        for (int i = 0; i < listBouffe.Count; i++)
        {
            // Shows again the foods hidden by right drops in the previous round.
            fic(listBouffe[i]).SetActive(true);
        }

        string out_s = "------> ";
        for (int i = 0; i < allDict[item].Count; i++)
        {
            out_s = out_s + " " + allDict[item][i] + " / ";
        }
        trace(out_s);
    }

    void deblok() { activeDrags(true); }

    void downDrag(System.Object _drag)
    {
        ClipSonArray.kill();// on doit killer la voix qui donne l'info car on a le droit de bouger
    }

    void testUp(System.Object _drag)
    {
        GameObject drag = _drag as GameObject;

        string item = listAnimaux[listQuestions[numQuestion - 1] - 1];

        zone = fic("zone_"+item);

        // A drop outside the zone counts as neither right nor wrong. goHome runs after every
        // release.
        if (isOverlape(drag, zone))
        {
            List<string> list = allDict[item];
            if (list.IndexOf(drag.name) != -1)
            {
                nok++;
                pouf(new Vector3(), true);
                // A hidden GameObject gets no input, so a food cannot be counted twice and nok
                // counts distinct foods. For ecureuil, glands then noisettes bring nok to 2 and
                // end the round.
                drag.SetActive(false);
                if (nok >= list.Count)
                {
                    activeDrags(false);
                    numQuestion++;
                    ClipSonArray clips = ClipSonArray.create("delay0.5", SoundsUtils.randomBravo());
                    clips.finSon = askQuestion;
                }
            }
            else
            {
                // A food that is not listed for this animal calls bad but stays visible and
                // draggable.
                bad();
            }
        }
        goHome(drag);
    }

    /// <summary>
    /// Needs initGame to have run first, because the SimpleDrag components it toggles are created
    /// there.
    /// </summary>
    void activeDrags(bool active = true)
    {
        for (int i = 0; i < listBouffe.Count; i++)
        {
            GameObject fic_item = fic(listBouffe[i]);
            fic_item.GetComponent<SimpleDrag>().active(active);
        }
    }

    void finJeu()
    {
        // Drags stay disabled here, because the last right drop turned them off before askQuestion
        // led to finJeu.
        ClipSonArray.create("delay0.5",

            "foret_conclusion", "Rejouer");
    }
}
