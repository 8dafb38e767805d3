/*
 * A singleton that writes debug text to the UI Text on its own object. txt is assigned in Start,
 * so setText must not be called before then.
 */
using UnityEngine;
using UnityEngine.UI;

public class consoled : MonoBehaviour {
	public static consoled I;
	private Text txt;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
	}

	void Start () {
		txt = GetComponent<Text>();
	}

	public void setText(string str) {
		txt.text = str;
	}
}
