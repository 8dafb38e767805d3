/*
 * Forwards UI events to other singletons: choosing a level by string, replaying the current level,
 * or starting a fresh wave with the next background.
 */
using UnityEngine;

public class GetLevel : MonoBehaviour {

	public void getLevel(string str) {
		LevelManager.I.getLevel(str);
	}

	public void getRestart() {
		EngineScript.I.restart();
	}

	public void getRestart2() {
		EngineScript.I.restartNew();
	}
}
