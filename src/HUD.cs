using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs the children txt (Text), end (the end panel, with a Text) and rate (the rate panel).
/// </summary>
public class HUD : MonoBehaviour {
	public static HUD I;
	private Text txt;
	private GameObject end;
	private GameObject rate;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
		txt = transform.Find("txt").GetComponent<Text>();
		end = transform.Find("end").gameObject;
		rate = transform.Find("rate").gameObject;
	}

	public void levelStart(int level) {
		txt.text = "Level " + level;
		end.SetActive(false);
		rate.SetActive(false);
	}

	public void killEm() {
		txt.text = "Kill 'em all!";
	}

	public void levelEnd(bool win) {
		end.SetActive(true);
		end.GetComponent<Text>().text = win ? "Level cleared!" : "Level failed";
	}

	public void showRate() {
		rate.SetActive(true);
	}
}
