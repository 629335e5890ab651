/*
 * Records a GameObject's local position, rotation and scale, plus an optional JSONObject, so other
 * code can read the starting transform later.
 */
using UnityEngine;

public class InitialProperties : MonoBehaviour {

	public Vector3 initialScale;
	public Vector3 initialPosition;
	public Quaternion initialRotation;
	public JSONObject infos;
	/// <summary>
	/// Reuses an existing component instead of adding a second one, then overwrites the snapshot
	/// and infos, so calling it without a JSONObject clears earlier infos.
	/// </summary>
	static public InitialProperties CreateComponent(GameObject whereGO,JSONObject _infos = null) {
		InitialProperties pr;
		if (whereGO.GetComponent<InitialProperties> () == null) {
			pr = whereGO.AddComponent<InitialProperties> ();
		} else {
			pr = whereGO.GetComponent<InitialProperties> ();
		}
		pr.initialPosition = whereGO.transform.localPosition;
		pr.initialRotation = whereGO.transform.localRotation;
		pr.initialScale = whereGO.transform.localScale;
		pr.infos = _infos;
		return pr;
	}

	public void reset() {
		this.initialPosition = this.transform.localPosition;
		this.initialRotation = this.transform.localRotation;
		this.initialScale = this.transform.localScale;

	}
}
