using UnityEngine;
using UnityEngine.Advertisements;

public class ADS : MonoBehaviour {
	public static ADS I;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			// Removes only this component and keeps its object; the first instance stays in I.
			Destroy(this);
		}
	}

	public void showAds() {
		Advertisement.Show();
	}
}
