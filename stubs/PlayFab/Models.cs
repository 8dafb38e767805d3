// Stand-in for the PlayFab client SDK's models (a sign-in and game service that is not rebuilt):
// only the fields the game uses.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.SharedModels {
	/// <summary>
	/// Empty here; the SDK's own base request class carries an authentication context that lets a
	/// call act for a given signed-in player.
	/// </summary>
	public class PlayFabRequestCommon {
	}

	public class PlayFabResultCommon {
	}
}

namespace PlayFab.GroupsModels {
}

namespace PlayFab.ClientModels {
	public class GetPlayerCombinedInfoRequestParams {
		public bool GetPlayerProfile;
		public bool GetPlayerStatistics;
	}

	public class LoginWithCustomIDRequest : PlayFabRequestCommon {
		public string CustomId;
		public bool CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class PlayerProfileModel {
		public string DisplayName;
	}

	public class StatisticValue {
		public string StatisticName;
		public int Value;
	}

	public class GetPlayerCombinedInfoResultPayload {
		public PlayerProfileModel PlayerProfile;
		public List<StatisticValue> PlayerStatistics;
	}

	public class LoginResult : PlayFabResultCommon {
		public string PlayFabId;
		public string SessionTicket;
		public bool NewlyCreated;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class StatisticUpdate {
		public string StatisticName;
		public int Value;
	}

	public class UpdatePlayerStatisticsRequest : PlayFabRequestCommon {
		public List<StatisticUpdate> Statistics;
	}

	public class UpdatePlayerStatisticsResult : PlayFabResultCommon {
	}

	public class GetLeaderboardRequest : PlayFabRequestCommon {
		public string StatisticName;
		public int StartPosition;
		public int? MaxResultsCount;
	}

	public class GetLeaderboardAroundPlayerRequest : PlayFabRequestCommon {
		public string StatisticName;
		public int? MaxResultsCount;
	}

	public class PlayerLeaderboardEntry {
		public string PlayFabId;
		public string DisplayName;
		public int StatValue;
		public int Position;
	}

	public class GetLeaderboardResult : PlayFabResultCommon {
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon {
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon {
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon {
		public string DisplayName;
	}
}
