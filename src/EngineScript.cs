/*
 * A singleton that runs each level's zombie wave. Spawn points are registered with weights,
 * restart sizes the wave from the current level, and realStart spawns the first batch after a
 * one-second delay. Each killZombie call replaces the dead zombie from the remaining count. When
 * none are left active it ends the level, saves progress and advances the ad and rate counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EngineScript : MonoBehaviour {
	public static EngineScript I;

	/// <summary>
	/// These underscore fields are base values that restart adds a level-based amount to.
	/// </summary>
	private int numOfZombs_ = 5;
	private int zombsOnStage_ = 2;
	private float vol = 1;

	private int numOfZombs;
	private int zombsOnStage;

	public GameObject[] zombs;
	public GameObject coin;
	public GameObject life;
	private Transform container;

	public AudioClip strtSnd;
	public AudioClip endSnd;

	private int bgNum = 1;

	private int toAds;
	private int timeToAds = 5;
	private int toRate;
	private int timeToRate = 8;

	private List<Vector3> spawns;
	private float allSpawnWeights;
	private List<GameObject> zombsActive;

	void Awake () {
		if (I == null) {
			I = this;
		} else {
			Destroy(this);
		}
		spawns = new List<Vector3>();
	}

	/// <summary>
	/// vec.z serves as the spawn weight, and the whole vector is later passed on to the zombie's
	/// awake.
	/// </summary>
	public void addSpawnInfo(Vector3 vec) {
		spawns.Add(vec);
		allSpawnWeights += vec.z;
	}

	void Start () {
		container = GameObject.Find("Level").transform;
		transform.Find("bg").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("bgs/bg"+bgNum);
		if (Prefs.I.CONTINUE == 1) {
			Prefs.I.LEVEL = Prefs.I.LEVELS_OPEN;
		} else {
			Prefs.I.LEVEL = 1;
		}
		restart();
	}
	public void restart() {
		// For example, level 4 gives 5+4 = 9 zombies in total, with 2+floor(1) = 3 on stage at
		// once.
		numOfZombs = numOfZombs_ + Prefs.I.LEVEL;
		zombsOnStage = zombsOnStage_ + (int)Mathf.Floor(Prefs.I.LEVEL*0.25f);
		if (zombsOnStage > numOfZombs) {
			zombsOnStage = numOfZombs;
		}
		zombsActive = new List<GameObject>();
		HUD.I.levelStart(Prefs.I.LEVEL);
		if (Prefs.I.GRENA == 1) {
			WeaponGrenadeBtn.I.restart();
		}
		Music.I.setVolume(1);
		ShooterControl.I.again();
		StartCoroutine("realStart");
		PlayFab_script.I.gameMode();
	}

	public void restartNew() {
		sleepAll();
		// The background cycles through 1, 2, 3, 4 and then back to 1.
		if (bgNum < 4) {
			bgNum++;
		} else {
			bgNum = 1;
		}
		transform.Find("bg").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("bgs/bg"+bgNum);
		restart();
	}

	IEnumerator realStart() {
		SoundManager.play(strtSnd, vol);
		yield return new WaitForSeconds(1);
		for (int i = 0; i < zombsOnStage; i++) {
			if (i < numOfZombs) {
				createZombie();
			}
		}
		Music.I.norm();
	}

	private void createZombie() {
		if (numOfZombs > 0) {
			// This is a weighted pick. With weights 1 and 3 the total is 4, so a roll of 2.5
			// passes the running sum of 1 and stops at 4, choosing the second spawn. spawns must
			// not be empty.
			float rnd = Random.Range(0, allSpawnWeights);
			float weightSum = 0;
			Vector3 vec = spawns[0];
			for (int i = 0; i < spawns.Count; i++) {
				weightSum += spawns[i].z;
				if (rnd <= weightSum) {
					vec = spawns[i];
					break;
				}
			}
			int rn = Random.Range(0, zombs.Length);
			GameObject z = Pool.I.create(zombs[rn], container);
			z.SendMessage("awake", vec);
			// Extra health is floor(level/4), so it rises by 1 every four levels.
			z.SendMessage("addHealth", Mathf.Floor(Prefs.I.LEVEL*0.25f));
			zombsActive.Add(z);
			numOfZombs--;
		}
	}

	public void sleepAll() {
		foreach (GameObject z in zombsActive) {
			z.SendMessage("sleep");
		}
	}

	public void killSome(float dist) {
		foreach (GameObject z in zombsActive) {
			z.SendMessage("killNear", dist);
		}
	}

	public void killAll() {
		foreach (GameObject z in zombsActive) {
			z.SendMessage("kill");
		}
		numOfZombs = 0;
	}

	public void killZombie(GameObject z) {
		zombsActive.Remove(z);
		createZombie();
		if (numOfZombs == 0 && zombsOnStage == zombsActive.Count) {
			HUD.I.killEm();
		}
		if (zombsActive.Count <= 0) {
			sleepAll();
			SoundManager.play(endSnd, vol);
			Prefs.I.LEVEL++;
			Prefs.I.LEVELS_OPEN = Prefs.I.LEVEL;
			if (Prefs.I.LEVEL > Prefs.I.LEVELS_PASSED) {
				Prefs.I.LEVELS_PASSED = Prefs.I.LEVEL;
			}
			Prefs.I.save();
			ShooterControl.I.press = false;
			HUD.I.levelEnd(true);
			PlayFab_script.I.endLevelMode();
			// With timeToAds 5, ads show on every sixth completion. toRate stops increasing at 8,
			// so from then on the rate prompt is considered after every completion.
			if (toAds == timeToAds) {
				ADS.I.showAds();
				toAds = 0;
			} else {
				toAds++;
			}
			if (toRate == timeToRate) {
				if (Prefs.I.RATED == 0 && Application.isMobilePlatform) {
					HUD.I.showRate();
				}
			} else {
				toRate++;
			}
		}
	}
}
