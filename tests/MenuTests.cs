/*
 * xUnit tests drive the menu scene through the static Scenes helpers and then check what the
 * player sees. Most tests load the scene and wait until the small PlayFab button's text contains
 * "Tap to expand" before clicking anything. They then assert on that text, the big button's text,
 * PlayerPrefs and Prefs.I. The last test checks SimpleJsonInstance round-trips under a
 * non-invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

public class MenuTests {
	/// <summary>
	/// Expression-bodied, so each read of panel or board fetches the current text again; that is
	/// what lets until() poll them.
	/// </summary>
	static string panel => shown("PlayFab/smallBtn/txt");
	static string board => shown("PlayFab/bigBtn/txt");

	static void menu() {
		start();
		SceneManager.LoadScene("menu");
		until(() => panel.Contains("Tap to expand"));
	}

	[Fact]
	public void cheatDigitsInOrderAddMoneyAndAWrongDigitRestarts() {
		menu();
		// The fourth digit, 3, breaks the sequence 3,2,4,5,1, so no money is added. Sending the
		// full sequence afterwards stores 100 under MONEY.
		foreach (int digit in new[] { 3, 2, 4, 3, 5, 1 }) click("Cheat/" + digit);
		Assert.Equal(0, Prefs.I.MONEY);
		foreach (int digit in new[] { 3, 2, 4, 5, 1 }) click("Cheat/" + digit);
		Assert.Equal(100, PlayerPrefs.GetInt("MONEY"));
	}

	[Fact]
	public void linkAndDebugLine() {
		menu();
		click("GetURL/more");
		Assert.Equal("https://example.com/more-games", Application.openedURL);
		consoled.I.setText("hello");
		Assert.Equal("hello", shown("console"));
	}

	[Fact]
	public void newAccountIsAGuestWithItsOwnRowBelowTheTopTen() {
		start();
		PlayFabSettings.TitleId = "YOUR_TITLE_ID";
		// Eleven accounts each report LevelsPassed = 5, so the fresh guest with 0 ranks twelfth.
		// The board then has 12 rows, with the guest's row last.
		for (int i = 0; i < 11; i++) {
			PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "other" + i, CreateAccount = true }, r => { }, e => { });
			var stat = new StatisticUpdate { StatisticName = "LevelsPassed", Value = 5 };
			PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { stat } }, r => { }, e => { });
		}
		SceneManager.LoadScene("menu");
		until(() => panel.Contains("Tap to expand"));
		Assert.StartsWith("> Guest_", panel);
		Assert.Equal(PlayerPrefs.GetString("USER_ID"), Prefs.I.USER_ID);
		string[] rows = board.TrimEnd().Split('\n');
		Assert.Equal(12, rows.Length);
		Assert.Equal(">> 12 Guest   0", rows[11]);
		click("PlayFab/smallBtn");
		Assert.Contains(">> 12. Guest_", board);
		click("GetLevel/play");
		run(0.1f);
		// Each click on the small button flips whether the big button's text is enabled; the two
		// clicks check both states.
		click("PlayFab/smallBtn");
		Assert.True(find<UnityEngine.UI.Text>("PlayFab/bigBtn/txt").enabled);
		click("PlayFab/smallBtn");
		Assert.False(find<UnityEngine.UI.Text>("PlayFab/bigBtn/txt").enabled);
	}

	[Fact]
	public void renameCancelsOnEmptyGivesUpAfterSixRefusalsAndTakesAValidName() {
		menu();
		click("PlayFab/smallBtn");
		click("PlayFab/smallBtn");
		// An empty name cancels the rename, restoring the prompt and hiding the input field.
		type("");
		run(0.1f);
		Assert.EndsWith("Tap to change Username", panel);
		Assert.False(find<UnityEngine.UI.InputField>("PlayFab/InputField").gameObject.activeSelf);
		click("PlayFab/smallBtn");
		type("Al");
		// "No connection" must appear within one second and still be shown a second later; a click
		// then brings back the normal panel.
		Assert.True(until(() => panel == "No connection", 1));
		run(1);
		Assert.Equal("No connection", panel);
		click("PlayFab/smallBtn");
		Assert.True(until(() => panel.Contains("Tap to expand")));
		click("PlayFab/smallBtn");
		click("PlayFab/smallBtn");
		type("Zed");
		until(() => panel.StartsWith("(new)"));
		Assert.Equal("(new) Zed\nTap to refresh", panel);
		click("PlayFab/smallBtn");
		Assert.True(until(() => board.Contains(">> 1  Zed     0")));
	}

	class Sample {
		public DayOfWeek Day;
		public DateTime When;
		public DateTimeOffset At;
		public TimeSpan Span;
		public int? Count;
	}

	[Fact]
	public void jsonWritesEnumsByNameDatesInTheThirdFormatAndSpansInSecondsWhateverTheDeviceCulture() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fa-IR");
		try {
			SimpleJsonInstance json = new SimpleJsonInstance();
			// The 456 ms fraction shows up in the serialized text. The input parsed back has no
			// fraction, so the expected values are shifted by -456 ms.
			DateTime when = new DateTime(2026, 12, 14, 1, 2, 3, 456, DateTimeKind.Utc);
			string text = json.SerializeObject(new Sample { Day = DayOfWeek.Monday, When = when, At = new DateTimeOffset(when), Span = TimeSpan.FromSeconds(90.5), Count = 3 });
			Assert.Equal("{\"Day\":\"Monday\",\"When\":\"2026-12-14T01:02:03.456Z\",\"At\":\"2026-12-14T01:02:03.456Z\",\"Span\":90.5,\"Count\":3}", text);
			// This input mixes casing and quoting on purpose: a lowercase enum name, and numbers
			// written as strings for both the TimeSpan in seconds and the nullable int.
			Sample back = json.DeserializeObject<Sample>("{\"Day\":\"monday\",\"When\":\"2026-12-14T01:02:03Z\",\"At\":\"2026-12-14T01:02:03Z\",\"Span\":\"90.5\",\"Count\":\"7\"}");
			Assert.Equal(DayOfWeek.Monday, back.Day);
			Assert.Equal(when.AddMilliseconds(-456), back.When);
			Assert.Equal(new DateTimeOffset(when.AddMilliseconds(-456)), back.At);
			Assert.Equal(TimeSpan.FromSeconds(90.5), back.Span);
			Assert.Equal(7, back.Count);
		} finally {
			// The previous culture is restored so the fa-IR setting cannot leak into later tests.
			CultureInfo.CurrentCulture = culture;
		}
	}
}
