/*
 * Shows a page with two video buttons. Each button stops the current voice, turns the screen to
 * landscape, and plays a localized movie link full screen. It then goes back to portrait. Start
 * scales the scene to full screen only when there is no MainGame instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class Page7 : SceneBase
{

	GameObject canvas;
	ClipSonArray csa; 

	public Page7(){


	}

	public override void Start()
	{
		base.Start();
		if(!MainGame.instance)
			StartCoroutine(animSceneToFullScreen());
		canvas = transform.Find("Canvas").gameObject;
	}

	public override void initGame()
	{

		base.initGame();

		// Plays the title, a one-second pause, then the instruction.
		csa = ClipSonArray.create(new List<string> {"videos_titre", "delay1", "videos_instruction"});     

		canvas.GetComponent<Canvas>().worldCamera = camScene;
		// The payload is null because each button has its own handler.
		SimpleUiButton.CreateComponent(fic("video1"), null, Selectable.Transition.ColorTint).onBtUp = playVideo1;

		SimpleUiButton.CreateComponent(fic("video2"), null, Selectable.Transition.ColorTint).onBtUp = playVideo2;
	}


	public void playVideo1(object obj){
		
		ClipSon.killVoix();
		Screen.orientation = ScreenOrientation.LandscapeLeft;

		StartCoroutine(playVideo1Ok());


	}

	/// <summary>
	/// Unity pauses during full-screen movie playback on devices, so the frame waits and the return
	/// to portrait come after the movie ends.
	/// </summary>
	IEnumerator playVideo1Ok(){

		Handheld.PlayFullScreenMovie (Trad.GetText ("video1link"),
			Color.black,
			FullScreenMovieControlMode.Minimal,
			FullScreenMovieScalingMode.AspectFit);

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		Screen.orientation = ScreenOrientation.Portrait;

	}


	public void playVideo2(object obj){
		
		ClipSon.killVoix();
		Screen.orientation = ScreenOrientation.LandscapeLeft;

		StartCoroutine(playVideo2Ok());


	}

	/// <summary>
	/// Same as playVideo1Ok, for the second link.
	/// </summary>
	IEnumerator playVideo2Ok(){

		Handheld.PlayFullScreenMovie (Trad.GetText ("video2link"),
			Color.black,
			FullScreenMovieControlMode.Minimal,
			FullScreenMovieScalingMode.AspectFit);

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		Screen.orientation = ScreenOrientation.Portrait;

	}




}
