/*
 * Sorts GameObjects from top to bottom by local Y position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class YPosComparer : IComparer<GameObject>
{
	
	public YPosComparer()
	{
		

	}


	public int Compare(GameObject a, GameObject b)
	{

		// A higher object comes first; with a at y 10 and b at y 2, the result is -1.
		if (a.transform.localPosition.y > b.transform.localPosition.y)
			return -1;
		else if (a.transform.localPosition.y < b.transform.localPosition.y)
			return 1;
		return 0;
	}
}
