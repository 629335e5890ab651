/*
 * Picks feedback sound names at random, never returning the same bravo or loose sound twice in a
 * row; checkIfRandomSound returns any other name unchanged.
 */
using UnityEngine;

public class SoundsUtils: MonoBehaviour {
	static public string[] arrayBravo= {"ok1","ok2","ok3","ok4","ok5","ok6","ok7","ok8"};
    static public string[] arrayLoose = { "faux1", "faux2", "faux3", "faux4","faux5" };
	static int lastBravo=-1;
	static int lastLoose=-1;
	static public string randomBravo() {
		int idx;
        do
        {
			// The int overload of Random.Range excludes the upper bound, so idx ranges 0 to 7 for
			// eight entries.
			idx = Random.Range (0, arrayBravo.Length);
		} while (lastBravo == idx);
		// Remembering the last pick makes the loop draw again on a repeat; it starts at -1, so the
		// first draw is always accepted.
		lastBravo = idx;
		return arrayBravo[idx];
	}
	static public string randomLoose() {
		int idx;
        do
        {
			idx = Random.Range (0, arrayLoose.Length);
		} while (lastLoose == idx);
		lastLoose = idx;
		return arrayLoose[idx];
	}

	static public string checkIfRandomSound(string soundName) {
		if (soundName == "bravo") {
			soundName = randomBravo ();
		} else if(soundName == "loose") {
			soundName = randomLoose ();
		}
		return soundName;
	}

}
