/*
 * Plays a creature sound that matches the two current roulette picks, one stored under tete and
 * one under queue. selection starts with both set to zebre. itemSelected records a roulette's pick
 * under that roulette's name, then searches soundList for the pair in either order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class Page10 : SceneBase
{

    GameObject canvas;
    JSONObject jsonChaine;
    int currentIndex = 0;
    GameObject dragged, DragRoot;
    public GameObject bouton;
    public TextAsset txtChaine;

    JSONObject selection;
    /// <summary>
    /// Holds each unordered pair of six names once, with the first part sorting before the second,
    /// 21 in all. A pick of tete coq with queue abeille finds abeille_coq through the reversed
    /// test.
    /// </summary>
    List<string> soundList = new List<string>
    {
        "abeille_abeille",
        "abeille_cameleon",
        "abeille_coq",
        "abeille_dauphin",
        "abeille_flamant",
        "abeille_zebre",
        "cameleon_cameleon",
        "cameleon_coq",
        "cameleon_dauphin",
        "cameleon_flamant",
        "cameleon_zebre",
        "coq_coq",
        "coq_dauphin",
        "coq_flamant",
        "coq_zebre",
        "dauphin_dauphin",
        "dauphin_flamant",
        "dauphin_zebre",
        "flamant_flamant",
        "flamant_zebre",
        "zebre_zebre"
    };

    public override void Start()
    {
        base.Start();

        fullScreen();

        canvas = transform.Find("Canvas").gameObject;
     
        selection = new JSONObject();
        selection.AddField("tete", "zebre");
        selection.AddField("queue", "zebre");
    }

    public void itemSelected(DragRoulette roulette)
    {
        // Only the fields tete and queue are read later, so a roulette with any other name changes
        // nothing that playAnimalSound uses.
        selection.SetField(roulette.name, roulette.getSelection());
        playAnimalSound();
    }

    void playAnimalSound()
    {
        // Voice and SFX are killed even when no pair matches, in which case nothing new plays.
        ClipSon.killVoix();
        ClipSon.killSFX();

        string[] sep = { "_" };

        for (int i = 0; i < soundList.Count; i++)
        {
            var parts = soundList[i].Split(sep, StringSplitOptions.None);

            if ((parts[0] == selection["tete"].str && parts[1] == selection["queue"].str)
                || (parts[0] == selection["queue"].str && parts[1] == selection["tete"].str))
            {
                sfx("bizarres_" + soundList[i]);
                Debug.Log(soundList[i]);
                break;
            }
        }
    }

    public void tac()
    {
        sfx("demiBouton");
    }

    public override void initGame()
    {
        base.initGame();

        canvas.GetComponent<Canvas>().worldCamera = camScene;

        ClipSonArray.create("bizarres_titre", "delay0.5", "bizarres_instruction");
    }
}
