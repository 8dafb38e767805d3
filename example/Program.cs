/*
 * Plays one whole session by itself and prints what the screen shows. First it seeds a leaderboard
 * with eleven other accounts. Then it works through the menu's name panel, the cheat, the link and
 * the keep/gone objects, plays six levels with different weapons, and goes back to the menu. Every
 * step uses the Scenes helpers, which advance simulated frames, press buttons and read Texts by
 * path, so the order of calls here is the order of play. Waits use until with a condition on the
 * screen, because online answers arrive only on later frames.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using static Scenes;

/// <summary>
/// Plays the game as the host would, by itself to its end, and prints what the screen shows.
/// </summary>
public static class Program {
	static void panel(string when) {
		// A multi-line label prints on one line, its lines joined by " | "; the big board prints
		// only while its Text is enabled, indented under the panel line.
		Console.WriteLine("[" + when + "] panel: " + shown("PlayFab/smallBtn/txt").Replace("\n", " | "));
		if (find<UnityEngine.UI.Text>("PlayFab/bigBtn/txt").enabled) {
			Console.WriteLine("    " + shown("PlayFab/bigBtn/txt").TrimEnd().Replace("\n", "\n    "));
		}
	}

	static void others() {
		string[] names = { "Ann", "Bob", "Cid", "Dee", "Eve", "Fay", "Gus", "Hal", "Ivy", "Jo_K", "Kim" };
		PlayFabSettings.TitleId = "YOUR_TITLE_ID";
		for (int i = 0; i < names.Length; i++) {
			// The login callback sets done and the statistics callback clears it, so the two waits
			// keep each account's calls apart from the next account's login; the rename is not
			// awaited.
			bool done = false;
			PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "device-" + i, CreateAccount = true }, r => done = true, e => Console.WriteLine(e));
			until(() => done);
			PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = names[i] }, r => { }, e => Console.WriteLine(e));
			var stat = new StatisticUpdate { StatisticName = "LevelsPassed", Value = 13 - i };
			PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { stat } }, r => done = false, e => Console.WriteLine(e));
			until(() => !done);
		}
		Console.WriteLine("11 other players have posted LevelsPassed 13 down to 3");
	}

	static void status(string what) {
		Console.WriteLine($"    {what}: LEVEL {Prefs.I.LEVEL}, LEVELS_PASSED {Prefs.I.LEVELS_PASSED}, MONEY {Prefs.I.MONEY}, HEART {Prefs.I.HEART}, background {find<SpriteRenderer>("engine/bg").sprite.name}, ads shown {Advertisement.shown}");
	}

	static void level(string weapon, GameObject prefab, Action<int> each = null) {
		Console.WriteLine($"HUD: {shown("HUD/txt")} ({weapon})");
		string hud = shown("HUD/txt");
		// shots is a running total on the gun, so this level's count is the difference between
		// here and the end.
		int shots = ShooterControl.I.shots;
		int killed = play(prefab, f => {
			each?.Invoke(f);
			// Prints the HUD only when its text changes, so each message appears once instead of
			// every frame.
			if (shown("HUD/txt") != hud) Console.WriteLine("HUD: " + (hud = shown("HUD/txt")));
		});
		Console.WriteLine($"HUD end panel: {shown("HUD/end")}; shots fired {ShooterControl.I.shots - shots}, zombies killed {killed}");
		// Gives the panel up to 5 simulated seconds to return to its compact "Tap to expand" state
		// before the status line.
		until(() => shown("PlayFab/smallBtn/txt").Contains("Tap to expand"), 5);
		status("after the clear");
	}

	public static void Main() {
		start();
		// Stored before any scene loads, so the Prefs object built with the menu reads GRENA as 1
		// in its Awake.
		PlayerPrefs.SetInt("GRENA", 1);
		others();

		Console.WriteLine("== menu ==");
		SceneManager.LoadScene("menu");
		until(() => shown("PlayFab/smallBtn/txt").Contains("Tap to expand"));
		panel("logged in");
		click("PlayFab/smallBtn");
		run(0.1f);
		panel("tap");
		click("PlayFab/smallBtn");
		run(0.1f);
		Console.WriteLine("tap: name field open: " + find<UnityEngine.UI.InputField>("PlayFab/InputField").gameObject.activeSelf);
		type("");
		run(0.1f);
		panel("empty name");
		click("PlayFab/smallBtn");
		type("Al");
		// "Al" has two letters, under the three the rename requires; the run waits for the panel
		// to read "No connection".
		until(() => shown("PlayFab/smallBtn/txt") == "No connection");
		panel("name \"Al\"");
		click("PlayFab/smallBtn");
		until(() => shown("PlayFab/smallBtn/txt").Contains("Tap to expand"));
		panel("tap");
		click("PlayFab/smallBtn");
		click("PlayFab/smallBtn");
		type("Zed");
		until(() => shown("PlayFab/smallBtn/txt").Contains("(new)"));
		panel("name \"Zed\"");
		click("PlayFab/smallBtn");
		until(() => shown("PlayFab/smallBtn/txt").Contains("Tap to expand"));
		panel("tap");

		int money = Prefs.I.MONEY;
		foreach (int digit in new[] { 3, 2, 4, 5, 1 }) click("Cheat/" + digit);
		Console.WriteLine($"cheat 3 2 4 5 1: MONEY {money} -> {Prefs.I.MONEY}");
		click("GetURL/more");
		Console.WriteLine("link opened: " + Application.openedURL);
		run(0.1f);
		consoled.I.setText("debug: menu ready");
		Console.WriteLine("console: " + shown("console"));
		Console.WriteLine($"object keep: {GameObject.Find("keep") != null}, object gone: {GameObject.Find("gone") != null}");

		Console.WriteLine("== game ==");
		click("GetLevel/play");
		Console.WriteLine($"after the load: panel kept {GameObject.Find("PlayFab") != null}, keep kept {GameObject.Find("keep") != null}");
		run(0.1f);
		status("start");
		level("bullet", bullet, f => {
			// At frame 150 the panel is opened and closed, and the printed positions show whether
			// the target zombie moves over a paused second and then an unpaused one.
			if (f == 150) {
				click("PlayFab/smallBtn");
				Console.WriteLine("tap during play: compact board shown " + find<UnityEngine.UI.Text>("PlayFab/bigBtn/txt").enabled);
				// each runs after play has set press for this frame, so clearing it here keeps the
				// gun silent through both run(1) calls, whose frames run outside play's loop.
				ShooterControl.I.press = false;
				zomb_Control z = target();
				Vector3 before = z.transform.localPosition;
				click("pause");
				run(1);
				Console.WriteLine($"paused 1 s: zombie at {before}, then {z.transform.localPosition}");
				click("pause");
				run(1);
				Console.WriteLine($"unpaused 1 s: zombie at {z.transform.localPosition}");
				click("PlayFab/smallBtn");
			}
		});
		click("HUD/end/next");
		level("flare", flare);
		click("HUD/end/restart");
		level("piercer", piercer, f => {
			if (f == 60) {
				click("grenadeBtn");
				Console.WriteLine("grenade thrown at " + ShooterControl.I.aim);
			}
		});
		click("HUD/end/next");
		level("rocket", rocket);
		click("HUD/end/next");
		// With a null weapon and press cleared every frame the gun never fires; the level is left
		// to killAll at frame 60.
		level("no gun: EngineScript.killAll", null, f => {
			ShooterControl.I.press = false;
			if (f == 60) EngineScript.I.killAll();
		});
		click("HUD/end/next");
		level("bullet", bullet);

		Console.WriteLine("== menu ==");
		click("HUD/end/menu");
		run(0.1f);
		panel("back in the menu");
		click("PlayFab/smallBtn");
		run(0.1f);
		panel("tap");
	}
}
