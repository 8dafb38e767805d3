/*
 * Holds the player's progress as fields that scripts read and write through Prefs.I. The fields
 * are loaded from PlayerPrefs with defaults such as LEVEL 1, HEART 3 and MAX_HEART 5, and they
 * reach storage only when save runs.
 */
using UnityEngine;

public class Prefs : MonoBehaviour {
	public static Prefs I;

	public int MONEY;
	public int LEVEL;
	public int LEVELS_OPEN;
	public int LEVELS_PASSED;
	public int CONTINUE;
	public int GRENA;
	public int HEART;
	public int MAX_HEART;
	public int RATED;
	public string USER_ID;

	/// <summary>
	/// Loads the saved values once and survives scene loads; a second Prefs removes itself.
	/// </summary>
	void Awake () {
		if (I != null) {
			// Removes the whole duplicate object, not just the component, and returns before
			// loading, so the first instance's values stay.
			Destroy(gameObject);
			return;
		}
		I = this;
		DontDestroyOnLoad(gameObject);
		MONEY = PlayerPrefs.GetInt("MONEY", 0);
		LEVEL = PlayerPrefs.GetInt("LEVEL", 1);
		LEVELS_OPEN = PlayerPrefs.GetInt("LEVELS_OPEN", 1);
		LEVELS_PASSED = PlayerPrefs.GetInt("LEVELS_PASSED", 0);
		CONTINUE = PlayerPrefs.GetInt("CONTINUE", 0);
		GRENA = PlayerPrefs.GetInt("GRENA", 0);
		HEART = PlayerPrefs.GetInt("HEART", 3);
		MAX_HEART = PlayerPrefs.GetInt("MAX_HEART", 5);
		RATED = PlayerPrefs.GetInt("RATED", 0);
		USER_ID = PlayerPrefs.GetString("USER_ID", "");
	}

	/// <summary>
	/// Writes each field under the key it was read from, then flushes PlayerPrefs to storage.
	/// </summary>
	public void save () {
		PlayerPrefs.SetInt("MONEY", MONEY);
		PlayerPrefs.SetInt("LEVEL", LEVEL);
		PlayerPrefs.SetInt("LEVELS_OPEN", LEVELS_OPEN);
		PlayerPrefs.SetInt("LEVELS_PASSED", LEVELS_PASSED);
		PlayerPrefs.SetInt("CONTINUE", CONTINUE);
		PlayerPrefs.SetInt("GRENA", GRENA);
		PlayerPrefs.SetInt("HEART", HEART);
		PlayerPrefs.SetInt("MAX_HEART", MAX_HEART);
		PlayerPrefs.SetInt("RATED", RATED);
		PlayerPrefs.SetString("USER_ID", USER_ID);
		PlayerPrefs.Save();
	}
}
