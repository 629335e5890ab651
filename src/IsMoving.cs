/*
 * Tells whether the pointer has moved at least 10 pixels since the static start call; for example,
 * going from (0,0) to (6,8) is exactly 10, which counts as moved.
 */
using UnityEngine;

public class IsMoving : MonoBehaviour {

	public static Vector3 ptStart;

	// Use this for initialization
	public void Start () {
		
	}
	
	static public void start () {
		ptStart = Input.mousePosition;

	}

	static public bool hasMoved() {
		Vector3 ptCur = Input.mousePosition;

		Debug.Log("mangitude : "+new Vector2 (ptStart.x - ptCur.x, ptStart.y - ptCur.y).magnitude);
        return new Vector2(ptStart.x - ptCur.x, ptStart.y - ptCur.y).magnitude >= 10;
	}
}
