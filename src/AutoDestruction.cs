/*
 * Destroys its own game object once time seconds have passed after Start.
 */
using UnityEngine;

public class AutoDestruction : MonoBehaviour {

	
	public float time = 1.0f;
	// Use this for initialization
	void Start () {
		Invoke("destroyMe" , time);
	}
	
	void destroyMe(){
		if (gameObject)
			Destroy (gameObject);
	}
}
