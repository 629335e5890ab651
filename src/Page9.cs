/*
 * Runs a food-chain ordering game from a JSON text asset. Each entry under data.places gives a
 * picture count n and a name. Start shuffles the places, and initScreen builds draggable pictures
 * for the current one in a scrambled order. OrderOk advances to the next place or ends the game.
 * DragOrder's static lists and canDrag flag are shared with the drag items, so they are reset on
 * each screen and cleared on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Page9 : SceneBase
{
	public GameObject bouton;
	public TextAsset txtChaine;
	GameObject canvas;

	JSONObject jsonChaine;

	int currentIndex;

	GameObject dragged;



	GameObject DragRoot;

	public Page9(){


	}

	public override void Start()
	{
		
		base.Start();

		fullScreen();
		canvas = transform.Find("Canvas").gameObject;

		// The place list is shuffled once, so the chain order differs on each run.
		jsonChaine = JSONObject.Create(txtChaine.ToString(), -2, false, false);
        jsonChaine["data"]["places"].list.Shuffle<JSONObject>(5);
		currentIndex = 0;
		initScreen();

	}


	void initScreen()
	{

		// Removing the old root destroys the previous screen's pictures with it.
		if (DragRoot)
			Destroy(DragRoot);
		
		DragRoot = new GameObject();
		DragRoot.transform.SetParent(canvas.transform);
		DragRoot.transform.localPosition = new Vector3();
		DragRoot.transform.localScale = new Vector3(1, 1, 1);
		dragged = null;

		DragOrder.listDrag = null;
		DragOrder.canDrag = true;
		DragOrder.listPos = null;

		int num = (int)jsonChaine["data"]["places"][currentIndex]["n"].n;
		string name = jsonChaine["data"]["places"][currentIndex]["name"].str;

		GameObject tmp = null;

		for (int n = 0; n < num; n++)
		{
			tmp = Instantiate(bouton, DragRoot.transform, false);
			// The pictures are spaced evenly from y 526 down to y -494. For n of 4, they sit at
			// 526, 186, -154 and -494, with scale 0.375.
			tmp.transform.localPosition = new Vector3(0, 526f - n*1020f/(num-1), 0);

			tmp.transform.Find("image").GetComponent<Image>().sprite = Resources.Load<Sprite>("chainealimentaire/" + name + (n + 1));
			float scale = 1.5f/num;
			tmp.transform.localScale = new Vector3(scale, scale, scale);


			tmp.name = "bt" + n;
			tmp.GetComponent<DragOrder>().initDrag(n);
		}

		// listDrag and listPos were set to null above and are read back after the initDrag calls.
		List<DragOrder> tmpList = DragOrder.listDrag;

		// Reshuffles while the first three items are still in their correct places, so the puzzle
		// does not start already solved at the top.
		do{
			tmpList.Shuffle<DragOrder>(5);
		}while(tmpList[0].indexOk == 0 && tmpList[1].indexOk == 1 && tmpList[2].indexOk == 2);
		



		for (int n = 0; n < tmpList.Count; n++)
		{
			// Each item takes the position slot of its shuffled place, as both its start and its
			// current y.
			tmpList[n].startPos = DragOrder.listPos[n];
			tmpList[n].transform.localPosition = new Vector3(DragOrder.listDrag[n].transform.localPosition.x, DragOrder.listPos[n], 0);
		}

		tmpList[0].reorder();

	}



	void OrderOk()
	{
		DragOrder.canDrag = false;
		pouf(new Vector3(), true);
		currentIndex++;

		// At the last place, the closing voice plays; otherwise a bravo plays and the next screen
		// is built three seconds later, by method name.
		if (currentIndex >= jsonChaine["data"]["places"].Count)
		{


			ClipSonArray.create(new List<string> {"delay1", "chaine_conclusion", "Rejouer"});


		}else
		{
			ClipSonArray.create(new List<string> {SoundsUtils.randomBravo()});     
		
			Invoke("initScreen", 3);


		}
	}


	public override void initGame()
	{
		
		base.initGame();

		canvas.GetComponent<Canvas>().worldCamera = camScene;

		ClipSonArray.create(new List<string> {"chaine_titre", "delay0.5", "chaine_instruction"});


	}

	public override void Update()
	{
		base.Update();


	}


	/// <summary>
	/// Clears the static lists, so no later scene sees this scene's drag items.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
        DragOrder.listDrag = null;
        DragOrder.listPos = null;
	}

}
