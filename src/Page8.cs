/*
 * Runs an eleven-question quiz with two pictures per question. quizList holds the correct picture,
 * "1" or "2", for each question in order. askQuestion loads each question's images and voice.
 * clickRep checks a tap, plays the answer voice, and moves on once that voice ends. canClick and
 * the buttons' interactable flags are kept in step by setCanClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class Page8 : SceneBase
{

	GameObject canvas;
	GameObject imgBig;
	int ennonceIndex;
	/// <summary>
	/// Starts false, so taps during the intro voice are ignored until askQuestion.
	/// </summary>
	bool canClick;

    List<string> quizList;

	public Page8(){

        // Element k is the right picture for question k+1; for example, question 2 expects "2".
        quizList  = new List<string> {"1", "2", "1", "2", "1", "1", "1", "1", "2", "1", "1" };

	}

	public override void Start()
	{

		base.Start();
		fullScreen();
		canvas = transform.Find("Canvas").gameObject;
		setUpEcran();
	}




	public override void initGame()
	{
		
		base.initGame();

		canvas.GetComponent<Canvas>().worldCamera = camScene;

		ClipSonArray csa = ClipSonArray.create(new List<string> {"quiz_titre", "delay0.5", "quiz_instruction"});     

        // Each button is a child named like its parent; the parent is the object that gets scaled.
        canvas.transform.Find("img1").Find("img1").gameObject.GetComponent<Button>().onClick.AddListener(click1);
		canvas.transform.Find("img2").Find("img2").gameObject.GetComponent<Button>().onClick.AddListener(click2);

		csa.finSon = askQuestion;

	}



	void setCanClick(bool ok){

		canClick = ok;
		canvas.transform.Find("img1").Find("img1").gameObject.GetComponent<Button>().interactable = ok;
		canvas.transform.Find("img2").Find("img2").gameObject.GetComponent<Button>().interactable = ok;


	}

	void debloque(){

		setCanClick(true);
	}



	void askQuestion()
	{

		if(ennonceIndex >= quizList.Count){
			setCanClick(false);

			ClipSonArray.create(new List<string> {"delay1", "quiz_conclusion", "Rejouer"});

			return;
		}

		// For later questions, setUpEcran then locks nothing, but its tween calls debloque, which
		// sets canClick true again.
		setCanClick(true);

		if(ennonceIndex > 0)
		{
			setUpEcran();
		}

		// Voice files are numbered from 1; at ennonceIndex 0 this plays quiz_question_1.
		ClipSonArray.create(new List<string> {"delay1", "quiz_question_" + (ennonceIndex + 1)});


	}

	void setUpEcran()
	{



		// Images are loaded from the Resources root by index; question index 0 uses saistuq0i1 and
		// saistuq0i2.
		canvas.transform.Find("img1").Find("img1").GetComponent<Image>().sprite = Resources.Load<Sprite>("saistuq" + ennonceIndex + "i1");
		canvas.transform.Find("img2").Find("img2").GetComponent<Image>().sprite = Resources.Load<Sprite>("saistuq" + ennonceIndex + "i2");


		if (ennonceIndex > 0)
		{

			canvas.transform.Find("img1").transform.localScale = new Vector3();
			canvas.transform.Find("img2").transform.localScale = new Vector3();
			// Only the first tween calls debloque, since both run for the same half second.
			LeanTween.scale(canvas.transform.Find("img1").gameObject, new Vector3(1, 1, 1), 0.5f).setOnComplete(debloque);
			LeanTween.scale(canvas.transform.Find("img2").gameObject, new Vector3(1, 1, 1), 0.5f);


		}


	}



	void click1(){

		clickRep("1");

	}

	void click2(){
		clickRep("2");

	}

	void clickRep(string num){

		if (!canClick)
			return;

		setCanClick(false);

		string currentRep = quizList[ennonceIndex];

		if (num == currentRep)
		{
			sfx("good");
            // The answer voice uses the index before the increment below, so question 1 plays
            // quiz_reponse_1.
            ClipSonArray csa = ClipSonArray.create(new List<string> {"delay0.9","quiz_reponse_"+(ennonceIndex+1)});

			ennonceIndex++;
			
			csa.finSon = askQuestion;

		}else{
			bad();
			// A wrong tap unlocks at once, so the same question can be tried again.
			setCanClick(true);
		}



	}



}
