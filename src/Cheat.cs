/*
 * Matches successive setNum values against a fixed five-number code, and completing it plays a
 * clip, adds 100 money and saves. Any wrong value resets progress to the start, even a value equal
 * to the code's first entry.
 */
using UnityEngine;

public class Cheat : MonoBehaviour {
	private int[] sequence = new int[5]{3,2,4,5,1};
	private int index;
	public AudioClip haha;

	void Start () {
		index = 0;
	}

	public void setNum(int val) {
		if (val == sequence[index]) {
			if (index == sequence.Length-1) {
				SoundManager.play(haha);
				Prefs.I.MONEY += 100;
				Prefs.I.save();
				index = 0;
			} else {
				index++;
			}
		} else {
			index = 0;
		}
	}
}
