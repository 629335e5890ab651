/*
 * Loads, reloads and tears down the Unity scene named after this GameObject, added on top of the
 * current scene. Marker detection triggers the first load. That load also puts a coloured
 * background page under the parent's parent, and 0.1 s later asks the new scene's root objects to
 * go full screen. Every load first clears the previous children and the previous copy of the
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour {
	/// <summary>
	/// Static, so once one loader has launched, OnMarkerFound on every loader does nothing while
	/// this stays true.
	/// </summary>
	public static bool markerFoundLaunchingActivity;
	GameObject bgPage;
	public static SceneLoader currentSceneLoader;

    public bool showBackGround= true;
	void Start () {
		
	}
	
	public void OnMarkerFound() {
		if (!markerFoundLaunchingActivity) {
			currentSceneLoader =  this;
			markerFoundLaunchingActivity =  true;
			LoadScene ();

			CancelInvoke("goFullScreen");
			Invoke("goFullScreen",.1f);
		}
	}

	public void hideBgPage() {
		if (bgPage) {
			bgPage.SetActive(false);
		}
	}
	public void destroyBgPage() {
		if (bgPage) {
			GameObject.Destroy (bgPage);
			bgPage = null;
		}
	}
	/// <summary>
	/// Replaces any earlier background. page1 takes the cover colour, other pages take their entry
	/// in bgColors, and names not listed there get plain white.
	/// </summary>
	void setBgPage() {
        if (!showBackGround) return;
		if (bgPage) {
			GameObject.Destroy (bgPage);
			bgPage = null;
		}

		bgPage = GameObject.Instantiate (MainGame.instance.bgPage);
		bgPage.name = "bgPage";
		if (bgPage) {
			bgPage.SetActive (true);
			bgPage.GetComponent<Renderer> ().enabled = true;
			bgPage.transform.SetParent (this.transform.parent.parent);
			bgPage.transform.position = new Vector3 (0, 0.01f, 0);

			if (this.gameObject.name == "page1") {
				bgPage.GetComponent<SpriteRenderer> ().color = MainGame.instance.fondCouvColor;
			} else if (MainGame.instance != null && MainGame.instance.bgColors.ContainsKey (this.gameObject.name)) {
				bgPage.GetComponent<SpriteRenderer> ().color = MainGame.instance.bgColors [this.gameObject.name];
			} else {
				bgPage.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 1);
			}
		}
	}

	public void LoadScene() {

        StartCoroutine(_loadScene());
    }

    public void ReloadScene()
    {
        StartCoroutine(_loadScene(true));
    }

	IEnumerator _loadScene(bool reload=false)
    {
		destroyChilds ();
		// Destroy takes effect at the end of the frame, so these waits let the old objects go
		// before the background and the new scene are created.
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		setBgPage ();


        string sceneName = this.gameObject.name;
		Debug.Log ("load " + sceneName);
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);

		Scene sc = SceneManager.GetSceneByName (sceneName);


		// An additive LoadScene finishes on a later frame, so this polls for up to 1000 frames and
		// then carries on whether or not the scene has loaded.
		for (int i = 0; i < 1000; i++) {
			if (sc.IsValid () && sc.isLoaded) {
				break;
			}
			yield return new WaitForEndOfFrame ();
		}

        if (SceneBase.instance) SceneBase.instance.sceneName = sceneName;

        // A reload waits one more frame, then puts the scene straight into full screen instead of
        // relying on the delayed goFullScreen from OnMarkerFound.
        if (reload) {
			yield return new WaitForEndOfFrame ();
			if(SceneBase.instance) SceneBase.instance.setSceneToFullScreen();
		}
    }

    //call this to janitor all childs unity objects and scene object
	public void destroyChilds() {


		string sceneName = this.gameObject.name;

		Scene scene = SceneManager.GetSceneByName (sceneName);

		List<GameObject> gos = new List<GameObject> ();

		for (int idx = 0; idx < this.transform.childCount; idx++) {
			gos.Add (this.transform.GetChild(idx).gameObject);
		}

		// Root objects of the already loaded scene are destroyed as well, and the scene itself is
		// then unloaded asynchronously.
		if (scene.IsValid () && scene.isLoaded) {
			for (int i = 0; i < scene.GetRootGameObjects ().Length; i++) {
				gos.Add (scene.GetRootGameObjects () [i]);
			}
		}

		foreach (GameObject go in gos) {
			GameObject.Destroy (go);
		}


		if (scene.IsValid () && scene.isLoaded) {
			SceneManager.UnloadSceneAsync (sceneName);
		}

	}


    public void fixSceneOrientation() {

        transform.rotation =Quaternion.Euler(0,0,0);
        transform.position = new Vector3(0, 0, 0);

        for (int idx = 0; idx < this.transform.childCount; idx++)
        {
            this.transform.GetChild(idx).gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);

        }
    }

	public void goFullScreen() {
		string sceneName = this.gameObject.name;
		Scene scene = SceneManager.GetSceneByName (sceneName);

		for (int i = 0; i < scene.GetRootGameObjects ().Length; i++) {
			// DontRequireReceiver lets root objects without a goFullScreen method be passed over
			// without an error.
			scene.GetRootGameObjects () [i].SendMessage ("goFullScreen",SendMessageOptions.DontRequireReceiver);
		}
	}


}
