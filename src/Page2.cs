/*
 * Runs a sound quiz. After the title and instruction, each of 17 shuffled question numbers plays
 * its sound, and the player taps one of ten numbered buttons or btRien. Numbers 1 to 10 are
 * answered by the button with the same number, and numbers above nCris by btRien. kill blocks taps
 * while no question is open: askQuestion clears it, and a right answer or finJeu sets it again.
 * questionSuivante advances numQuestion and, after a delay, calls askQuestion, which ends the game
 * once every question has been asked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using GAF.Core;
using I2.Loc;


public class Page2 : SceneBase
{

    GameObject animMC;
    GameObject canvas;
    List<int> listQuestions = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 };
    /// <summary>
    /// numQuestion is 1-based, so listQuestions[numQuestion - 1] is the current answer.
    /// </summary>
    int numQuestion = 1; int nCris = 10;

    bool kill = true;

    public override void Start()
    {
        base.Start();

        fullScreen();

        canvas = transform.Find("Canvas").gameObject;
        animMC = transform.Find("ferme").gameObject;

        canvas.GetComponent<Canvas>().worldCamera = camScene;
    }

    public override void initGame()
    {
        base.initGame();

        canvas.GetComponent<Canvas>().worldCamera = camScene;

        setOrthoCam();

        listQuestions.Shuffle(5);

        for (int i = 1; i < 1 + nCris; i++)
        {
            GameObject fic_bt = fic("bt" + i);
            Debug.Log(fic_bt);
            // Each button passes its own number i to clic as _num, and btRien passes 0.
            SimpleUiButton.CreateComponent(fic_bt, i, Selectable.Transition.ColorTint).onBtUp = clic;
        }
        SimpleUiButton.CreateComponent(fic("btRien"), 0, Selectable.Transition.ColorTint).onBtUp = clicRien;

        ClipSonArray clips = ClipSonArray.create("ferme_titre", "delay0.5", "ferme_instruction");
        clips.finSon = askQuestion;
    }

    void askQuestion()
    {
        // With 17 questions, the call made when numQuestion reaches 18 ends the game instead of
        // indexing past the list.
        if (numQuestion == listQuestions.Count + 1)
        {
            finJeu();
            return;
        }

        kill = false;

        sfx("cris_animaux_" + listQuestions[numQuestion - 1]);

        trace("ON JOUE LE SON " + listQuestions[numQuestion-1]);
    }

    void clic(System.Object _num)
    {
        if (kill)return;

        int num = Convert.ToInt32(_num);

        // A wrong tap leaves kill false so the player can try again. A right tap locks taps until
        // the next askQuestion.
        if (num == listQuestions[numQuestion - 1])
        {
            //OK
            ClipSon.killSFX();
            pouf(new Vector3(), true);
            kill = true;

            Invoke("questionSuivante", 2);
            
            StartCoroutine(animAnimaux(num));

            
        }
        else
        {
            rate();
        }
    }

    IEnumerator animAnimaux(int num)
    {
        yield return new WaitForSeconds(.5f);

        // numQuestion only advances in questionSuivante, two seconds after the tap, so at half a
        // second this still replays the current question's sound.
        sfx("cris_animaux_" + listQuestions[numQuestion - 1]);

        // Answer 1 plays two clips, a1 and a1bis. Any other number plays only the clip named a
        // plus that number.
        if (num == 1)
        {
            findMovieClip(animMC.transform.Find("a1").gameObject).GetComponent<GAFMovieClip>().play();
            findMovieClip(animMC.transform.Find("a1bis").gameObject).GetComponent<GAFMovieClip>().play();
        }
        else
        {
            findMovieClip(animMC.transform.Find("a" + num).gameObject).GetComponent<GAFMovieClip>().play();
        }
    }

    /// <summary>
    /// This path moves to the next question straight away, with no animation, unlike a right tap on
    /// an animal; taps are locked until the next question.
    /// </summary>
    void clicRien(System.Object _num)
    {
        if (kill) return;

        if (listQuestions[numQuestion - 1] > nCris)
        {
            //OK
            Debug.Log("YESSS");
            pouf(new Vector3(), true);
            kill = true;
            questionSuivante();
        }
        else
        {
            //ERREUR
            Debug.Log("nan 2");
            rate();
        }
    }

    void rate()
    {
        bad();
        ClipSon.killSFX();
    }

    void questionSuivante()
    {
        ClipSon.killSFX();
        numQuestion++;
        ClipSonArray clips = ClipSonArray.create("delay1.5");
        clips.finSon = askQuestion;
    }

    void finJeu()
    {
        ClipSonArray.create("delay0.5",
            
            "ferme_conclusion", "Rejouer");
        kill = true;
    }
}
