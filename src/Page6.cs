/*
 * Runs a classification game over nine animal groups. Each round names one group and shows six
 * pictures, and the player must tap every picture that belongs to it. Start shuffles the group
 * order in all and builds the first screen; initGame wires the six picture buttons and starts
 * askQuestion after the intro voice. clic records correct taps in goods, and allOK ends the round
 * once every matching picture has been found. numQuestion advances through all, and the kill flag
 * blocks taps between rounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class Page6 : SceneBase
{


    GameObject canvas;
    /// <summary>
    /// Index into the shuffled group list all; nine rounds in total.
    /// </summary>
    int numQuestion = 0;
    /// <summary>
    /// True while the intro or end-of-round sounds play and after the last round, so taps are
    /// ignored then.
    /// </summary>
    bool kill;

    List<string> quizList;
    /// <summary>
    /// The six names shown this round, in on-screen order; img1 shows element 0.
    /// </summary>
    List<string> quizListReduite;

    List<string> mammiferes;
    List<string> oiseaux;
    List<string> reptiles;
    List<string> amphibiens;
    List<string> insectes;
    List<string> arachnides;
    List<string> crustaces;
    List<string> poissons;
    List<string> molusques;

    /// <summary>
    /// Holds the same list objects as the fields, so the shuffles in brasseAll are seen through it
    /// too.
    /// </summary>
    Dictionary<string, List<string>> allDict;
    List<string> all;
    /// <summary>
    /// Button numbers, 1 to 6, already tapped correctly this round.
    /// </summary>
    List<int> goods;


    public Page6()
    {
        kill = true;
        quizList = new List<string>();
        quizListReduite = new List<string>();

        mammiferes = new List<string> { "morse", "dauphin", "cerf", "chauvesouris", "baleine", "kangourou" };
        oiseaux = new List<string> { "pingouin", "pie", "rougegorge", "autruche", "coq", "chouette" };
        reptiles = new List<string> { "lezard", "croco", "cameleon", "tortuemer", "serpent", "tortueterre" };
        amphibiens = new List<string> { "tetard", "grenouille" };
        insectes = new List<string> { "papillon", "coccinelle", "sauterelle", "mouche", "moustique", "chenille" };
        arachnides = new List<string> { "araignee", "scorpion" };
        crustaces = new List<string> { "crabe", "araigneemer", "langouste" };
        poissons = new List<string> { "requin", "thon", "anguille", "raie", "saumon", "sole" };
        molusques = new List<string> { "moule", "coquille", "escargot", "huitre", "bulot", "pieuvre" };

        all = new List<string>{"mammiferes","oiseaux","reptiles","amphibiens","insectes","arachnides","crustaces",
                        "poissons","molusques"};

    }
    public override void Start()
    {
        base.Start();
        fullScreen();
        canvas = transform.Find("Canvas").gameObject;
        kill = true;
        allDict = new Dictionary<string, List<string>>();
        allDict.Add("mammiferes", mammiferes);
        allDict.Add("oiseaux", oiseaux);
        allDict.Add("reptiles", reptiles);
        allDict.Add("insectes", insectes);
        allDict.Add("arachnides", arachnides);
        allDict.Add("crustaces", crustaces);
        allDict.Add("poissons", poissons);
        allDict.Add("molusques", molusques);
        allDict.Add("amphibiens", amphibiens);



        // Shuffling group keys sets the order of the rounds.
        all.Shuffle<string>(5);
        brasseAll();
        // The screen for round 0 is built here; askQuestion builds it only for later rounds.
        setUpEcran();

    }

    public override void initGame()
    {

        base.initGame();
        canvas.GetComponent<Canvas>().worldCamera = camScene;
        kill = true;
        ClipSonArray csa = ClipSonArray.create(new List<string> { "classification_titre", "delay0.5", "classification_instruction", "delay1" });
        csa.finSon = askQuestion;

        // Buttons img1 to img6 get payloads 1 to 6, which clic maps back to quizListReduite[num -
        // 1].
        for (int n = 1; n < 7; n++)
        {
            GameObject go = fic("img" + n);
            SimpleUiButton.CreateComponent(go, n, Selectable.Transition.ColorTint).onBtUp = clic;

        }

    }

    void askQuestion()
    {

        // After all nine groups, the closing voice plays and taps stay blocked.
        if (numQuestion >= all.Count)
        {
            kill = true;
            ClipSonArray.create(new List<string> { "delay1", "classification_conclusion", "Rejouer" });
            return;
        }

        destroyAllCarres();
        goods = new List<int>();

        Debug.Log("lequel de ces annimaux est un " + all[numQuestion]);


        // Voices the name of the group being asked for.
        ClipSonArray.create(new List<string> { "classification_" + all[numQuestion] });

        if (numQuestion > 0)
        {
            setUpEcran();
        }

        kill = false;

    }

    /// <summary>
    /// A tap counts only if its picture is of the asked group and was not already found; a repeat
    /// tap on a found picture goes to bad(). Example: for poissons, tapping img3 showing thon adds
    /// 3 to goods.
    /// </summary>
    void clic(object _num)
    {
        if (kill)
            return;

        int num = System.Convert.ToInt32(_num);


        string tmp = typeOf(quizListReduite[num - 1]);
        if (tmp == all[numQuestion] && !goods.Contains(num))
        {

            pouf(new Vector3(), true);
            goods.Add(num);
            selectImageCarre(fic("img" + num));
           

            if (allOK())
            {
                kill = true;

                // Advanced before the bravo ends, so askQuestion, run on completion, sets up the
                // next group.
                numQuestion++;

                ClipSonArray csa = ClipSonArray.create(new List<string> { SoundsUtils.randomBravo(), "delay1" });
                csa.finSon = askQuestion;

            }



        }
        else
        {
            bad();
        }


    }


    /// <summary>
    /// Counts how many of the six shown pictures belong to the asked group, since distractors can
    /// share it. Example: for reptiles with serpent among the distractors, nbOk is 2, so two taps
    /// are needed.
    /// </summary>
    bool allOK()
    {
        int nbOk = 0;

        string type = all[numQuestion];

        if (typeOf(quizListReduite[0]) == type)
        {
            nbOk++;
        }

        if (typeOf(quizListReduite[1]) == type)
        {
            nbOk++;
        }

        if (typeOf(quizListReduite[2]) == type)
        {
            nbOk++;
        }

        if (typeOf(quizListReduite[3]) == type)
        {
            nbOk++;
        }

        if (typeOf(quizListReduite[4]) == type)
        {
            nbOk++;
        }

        if (typeOf(quizListReduite[5]) == type)
        {
            nbOk++;
        }

        Debug.Log("on en a " + nbOk + " à trouver / " + goods.Count + " de OK");

        if (goods.Count >= nbOk)
        {
            return true;
        }


        return false;
    }

    /// <summary>
    /// Fills the six pictures for group all[numQuestion]. brasseAll reshuffles each group, so
    /// element 0 of the target group is a random member, which is always shown. The pool of
    /// distractors takes the other eight groups but not amphibiens, so amphibian pictures appear
    /// only as a target. Five distractors are taken, the target is added, and the six are shuffled
    /// once more. For an amphibian target, Remove finds nothing and the pool stays whole.
    /// </summary>
    void setUpEcran()
    {

        string type = all[numQuestion];

        // Reshuffling first makes the animal read next a fresh random pick for this round.
        brasseAll();

        string animal = allDict[type][0];

        quizList = new List<string>();
        quizList.AddRange(mammiferes);
        quizList.AddRange(oiseaux);
        quizList.AddRange(reptiles);
        quizList.AddRange(insectes);
        quizList.AddRange(arachnides);
        quizList.AddRange(crustaces);
        quizList.AddRange(poissons);
        quizList.AddRange(molusques);


        // Keeps the target picture from being drawn a second time as a distractor.
        quizList.Remove(animal);
        quizList.Shuffle<string>(5);




        quizListReduite = new List<string> { animal };
        quizListReduite.Add(quizList[0]);
        quizListReduite.Add(quizList[1]);
        quizListReduite.Add(quizList[2]);
        quizListReduite.Add(quizList[3]);
        quizListReduite.Add(quizList[4]);

        quizListReduite.Shuffle<string>(5);

        Image img;
        for (int n = 0; n < 6; n++)
        {
            // Sprites are loaded by animal name from the classification folder.
            img = fic("img" + (n + 1)).GetComponent<Image>();
            img.sprite = Resources.Load<Sprite>("textures/classification/" + quizListReduite[n]);
        }




    }

    void brasseAll()
    {
        oiseaux.Shuffle<string>(5);
        reptiles.Shuffle<string>(5);
        amphibiens.Shuffle<string>(5);
        insectes.Shuffle<string>(5);
        arachnides.Shuffle<string>(5);
        crustaces.Shuffle<string>(5);
        poissons.Shuffle<string>(5);
        molusques.Shuffle<string>(5);
        mammiferes.Shuffle<string>(5);
    }


    /// <summary>
    /// Returns the group key holding the name, or an empty string if no group has it. No name is in
    /// two groups, so the order of the checks does not change the result.
    /// </summary>
    string typeOf(string animal)
    {

        
        if (oiseaux.IndexOf(animal) != -1)
        {
            return "oiseaux";
        }
      
        if (reptiles.IndexOf(animal) != -1)
        {
            return "reptiles";
        }
        
        if (amphibiens.IndexOf(animal) != -1)
        {
            return "amphibiens";
        }
      
        if (insectes.IndexOf(animal) != -1)
        {
            return "insectes";
        }
        
        if (arachnides.IndexOf(animal) != -1)
        {
            return "arachnides";
        }
       
        if (crustaces.IndexOf(animal) != -1)
        {
            return "crustaces";
        }
        
        if (poissons.IndexOf(animal) != -1)
        {
            return "poissons";
        }
        
        if (molusques.IndexOf(animal) != -1)
        {
            return "molusques";
        }
        
        if (mammiferes.IndexOf(animal) != -1)
        {
            return "mammiferes";
        }


 



        return string.Empty;
    }





}
