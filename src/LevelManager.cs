using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {
	public static LevelManager I;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			// Removes only this component and keeps its object; the first instance stays in I.
			Destroy(this);
		}
	}

	public void getLevel(string str) {
		SceneManager.LoadScene(str);
	}
}
