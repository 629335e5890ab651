/*
 * Runs a quiz in which the player sorts twenty animal pictures into day-active or night-active,
 * using two buttons. Start merges the two name lists into one shuffled quizList, wires the buttons
 * and shows the first picture. initGame plays the intro voice, and then modeQuiz starts the
 * questions. askQuestion shows the picture at ennonceIndex, and the click handlers check that name
 * against their own list, moving on only after a correct answer. The kill flag, shared by every
 * method, blocks clicks while sounds, delays and tweens run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class Page5 : SceneBase
{


	GameObject canvas;
	GameObject imgBig;
	int ennonceIndex;
	/// <summary>
	/// True means both click handlers return at once; correct answers and the end of the quiz set
	/// it, and modeQuiz and debloque clear it.
	/// </summary>
	bool kill;
	List<string> diurnes;
    List<string> nocturnes;
	List<string> quizList;

	public Page5(){
		
		kill = true;
        diurnes = new List<string>{ "abeille", "autruche", "mouton", "heron", "papillon", "flamantrose", "oursblanc", "aigle", "dromadaire", "chamois" };
        nocturnes = new List<string> { "castor", "chauvesouris", "herisson", "ratonlaveur", "chouette", "fennec", "hibou", "blaireau", "putois", "loup" };
		quizList = new List<string>();

	}

	public override void Start()
	{
		
		base.Start();
		fullScreen();
		canvas = transform.Find("Canvas").gameObject;
		kill = true;
		// quizList ends up with all twenty names, ten from each list, in random order.
		quizList.AddRange(diurnes);
		quizList.AddRange(nocturnes);
        quizList.Shuffle<string>(5);
		imgBig = canvas.transform.Find("imgBIG").gameObject;
		canvas.transform.Find("BtDiurne").gameObject.GetComponent<Button>().onClick.AddListener(clicDiurne);
		canvas.transform.Find("BtNocturne").gameObject.GetComponent<Button>().onClick.AddListener(clicNocturne);

		// The first picture is loaded before the quiz begins; askQuestion reloads it at index 0
		// but does not animate it.
		imgBig.GetComponent<Image>().sprite = Resources.Load<Sprite>("textures/nocturediurne/"+quizList[0]);



	}

    public override void initGame()
    {
        base.initGame();

        canvas.GetComponent<Canvas>().worldCamera = camScene;

        kill = true;
        ClipSonArray csa = ClipSonArray.create(new List<string> { "nocturne_titre", "delay0.5", "nocturne_instruction" });

        // With an interfGame instance, the quiz waits for the intro sounds to finish; otherwise it
        // starts at once, while they play.
        if (interfGame.instance)
        {
            csa.finSon = modeQuiz;
        }
        else
        {
            modeQuiz();
        }


    }

    public void modeQuiz()
    {
        kill = false;

        ennonceIndex = 0;
        askQuestion();
    }
    void askQuestion()
    {
        // Past the last of the twenty names, both buttons are locked and the closing voice plays.
        if (ennonceIndex >= quizList.Count)
        {
            kill = true;
            canvas.transform.Find("BtDiurne").gameObject.GetComponent<Button>().interactable = false;
            canvas.transform.Find("BtNocturne").gameObject.GetComponent<Button>().interactable = false;
            ClipSonArray.create(new List<string> { "delay1", "nocturne_conclusion", "Rejouer" });

            return;
        }


        // Coming from modeQuiz, kill is false, so the buttons are enabled. Coming from a correct
        // answer, kill is still true, so they stay locked until debloque runs after the tween.
        canvas.transform.Find("BtDiurne").gameObject.GetComponent<Button>().interactable = !kill;
        canvas.transform.Find("BtNocturne").gameObject.GetComponent<Button>().interactable = !kill;

        string animal = quizList[ennonceIndex];



        imgBig.GetComponent<Image>().sprite = Resources.Load<Sprite>("textures/nocturediurne/" + animal);
        
        if (ennonceIndex == 0)
        {


        }
        else
        {

            // The picture grows from scale zero to one over half a second, and debloque then
            // unlocks the buttons.
            imgBig.transform.localScale = new Vector3();
            LeanTween.scale(imgBig, new Vector3(1, 1, 1), 0.5f).setOnComplete(debloque);


        }


    }


 

	void debloque(){
		kill = false;
		canvas.transform.Find("BtDiurne").gameObject.GetComponent<Button>().interactable = !kill;
		canvas.transform.Find("BtNocturne").gameObject.GetComponent<Button>().interactable = !kill;
	}

	/// <summary>
	/// A click counts as correct only if the current name is in diurnes; a wrong click plays a
	/// sound and keeps the same picture, so the player can try again.
	/// </summary>
	void clicDiurne(){

		if (kill)
			return;


        // Stops any voice sequence still playing as soon as a valid click arrives.
        ClipSonArray.kill();

		string animal = quizList[ennonceIndex];

        if(diurnes.IndexOf(animal) != -1)
		{
			sfx("good");

			ennonceIndex++;
			canvas.transform.Find("BtDiurne").gameObject.GetComponent<Button>().interactable = false;
			canvas.transform.Find("BtNocturne").gameObject.GetComponent<Button>().interactable = false;
			// The next question comes 1.1 seconds later, by method name, so askQuestion must keep
			// that name; setting kill right after is in time, since the call is delayed.
			Invoke("askQuestion",1.1f);
            kill = true;

		}else{

			sfx("Commun_Plop_SFX");

		}

	}
	/// <summary>
	/// Same as clicDiurne, but checks the name against nocturnes.
	/// </summary>
	void clicNocturne(){

		if (kill)
			return;


        ClipSonArray.kill();

		string animal = quizList[ennonceIndex];

		if(nocturnes.IndexOf(animal) != -1)
		{
			sfx("good");

			ennonceIndex++;
			canvas.transform.Find("BtDiurne").gameObject.GetComponent<Button>().interactable = false;
			canvas.transform.Find("BtNocturne").gameObject.GetComponent<Button>().interactable = false;
            Invoke("askQuestion", 1.1f);
            kill = true;

		}else{
			
			sfx("Commun_Plop_SFX");

		}



	}



}
