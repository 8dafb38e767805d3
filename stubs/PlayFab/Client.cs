// Stand-in for the PlayFab client SDK and the PlayFab service (a sign-in and game service that is
// not rebuilt): accounts, display names and statistics in memory for the process, per title.
// Requests and answers go through SimpleJsonInstance; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace PlayFab {
	public static class PlayFabSettings {
		public static string TitleId;
	}

	public class PlayFabError {
		/// <summary>
		/// Only a message here; the SDK's PlayFabError also carries an error code and an HTTP
		/// status.
		/// </summary>
		public string ErrorMessage;

		public override string ToString() {
			return ErrorMessage;
		}
	}

	public static class PlayFabClientAPI {
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) {
			call(request, resultCallback, errorCallback, PlayFabService.get().login);
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback) {
			call(request, resultCallback, errorCallback, PlayFabService.get().updateStatistics);
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback) {
			call(request, resultCallback, errorCallback, PlayFabService.get().leaderboard);
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback) {
			call(request, resultCallback, errorCallback, PlayFabService.get().aroundPlayer);
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback) {
			call(request, resultCallback, errorCallback, PlayFabService.get().rename);
		}

		static void call<TRequest, TResult>(TRequest request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, Func<TRequest, TResult> serve) {
			SimpleJsonInstance json = new SimpleJsonInstance();
			PlayFabService service = PlayFabService.get();
			string answer = null, error = null;
			// Unlike the SDK, which sends an HTTP request, this stub serves the call at once in
			// memory and holds only the callback back until the service's next Update.
			try {
				answer = json.SerializeObject(serve(json.DeserializeObject<TRequest>(json.SerializeObject(request))));
			} catch (InvalidOperationException e) {
				error = e.Message;
			}
			service.answers.Add(() => {
				if (error != null) errorCallback(new PlayFabError { ErrorMessage = error });
				else resultCallback(json.DeserializeObject<TResult>(answer));
			});
		}
	}

	/// <summary>The service, on a hidden object that survives scene loads; its Update answers the calls of earlier frames.</summary>
	class PlayFabService : MonoBehaviour {
		class Player {
			public string id, name;
			public Dictionary<string, int> stats = new Dictionary<string, int>();
		}

		static PlayFabService I;
		internal List<Action> answers = new List<Action>();
		/// <summary>
		/// Accounts live only in this process's memory, keyed by title and custom id, whereas the
		/// PlayFab service keeps them on its servers.
		/// </summary>
		Dictionary<string, Dictionary<string, Player>> titles = new Dictionary<string, Dictionary<string, Player>>();
		Player current;

		internal static PlayFabService get() {
			if (I == null) {
				GameObject go = new GameObject("PlayFabService");
				DontDestroyOnLoad(go);
				I = go.AddComponent<PlayFabService>();
			}
			return I;
		}

		void Update() {
			List<Action> now = answers;
			answers = new List<Action>();
			foreach (Action answer in now) answer();
		}

		Dictionary<string, Player> players {
			get {
				string title = PlayFabSettings.TitleId ?? "";
				if (!titles.ContainsKey(title)) titles[title] = new Dictionary<string, Player>();
				return titles[title];
			}
		}

		Player me => current ?? throw new InvalidOperationException("Must be logged in to call this method");

		List<PlayerLeaderboardEntry> board(string statistic) {
			List<Player> ranked = players.Values.Where(p => p.stats.ContainsKey(statistic)).OrderByDescending(p => p.stats[statistic]).ToList();
			return ranked.Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.id, DisplayName = p.name, StatValue = p.stats[statistic], Position = i }).ToList();
		}

		internal LoginResult login(LoginWithCustomIDRequest request) {
			if (string.IsNullOrEmpty(request.CustomId)) throw new InvalidOperationException("CustomId must not be empty");
			bool created = !players.ContainsKey(request.CustomId);
			if (created && !request.CreateAccount) throw new InvalidOperationException("User not found");
			if (created) players[request.CustomId] = new Player { id = System.Random.Shared.NextInt64().ToString("X16") };
			current = players[request.CustomId];
			GetPlayerCombinedInfoRequestParams info = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
			return new LoginResult {
				PlayFabId = current.id,
				SessionTicket = current.id + "-" + Guid.NewGuid().ToString("N"),
				NewlyCreated = created,
				InfoResultPayload = new GetPlayerCombinedInfoResultPayload {
					PlayerProfile = info.GetPlayerProfile && current.name != null ? new PlayerProfileModel { DisplayName = current.name } : null,
					PlayerStatistics = info.GetPlayerStatistics ? current.stats.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList() : null
				}
			};
		}

		internal UpdatePlayerStatisticsResult updateStatistics(UpdatePlayerStatisticsRequest request) {
			foreach (StatisticUpdate s in request.Statistics) me.stats[s.StatisticName] = s.Value;
			return new UpdatePlayerStatisticsResult();
		}

		internal GetLeaderboardResult leaderboard(GetLeaderboardRequest request) {
			_ = me;
			return new GetLeaderboardResult { Leaderboard = board(request.StatisticName).Skip(request.StartPosition).Take(request.MaxResultsCount ?? 100).ToList() };
		}

		internal GetLeaderboardAroundPlayerResult aroundPlayer(GetLeaderboardAroundPlayerRequest request) {
			List<PlayerLeaderboardEntry> rows = board(request.StatisticName);
			int count = request.MaxResultsCount ?? 100;
			int start = Math.Max(0, Math.Min(rows.FindIndex(e => e.PlayFabId == me.id) - (count - 1) / 2, rows.Count - count));
			return new GetLeaderboardAroundPlayerResult { Leaderboard = rows.Skip(start).Take(count).ToList() };
		}

		internal UpdateUserTitleDisplayNameResult rename(UpdateUserTitleDisplayNameRequest request) {
			string name = request.DisplayName ?? "";
			if (name.Length < 3 || name.Length > 25) throw new InvalidOperationException("Invalid display name: 3 to 25 characters");
			if (players.Values.Any(p => p != me && p.name == name)) throw new InvalidOperationException("Name not available");
			me.name = name;
			return new UpdateUserTitleDisplayNameResult { DisplayName = name };
		}
	}
}
