/*
 * Drives a Unity login-and-leaderboard widget: it logs in with a stored custom ID, keeps a
 * "LevelsPassed" statistic in step with the local Prefs value, and shows a top-ten board plus the
 * player's own rank. A single string field, state, acts as a state machine: asynchronous PlayFab
 * callbacks set it, and onClickSmall and onClickBig switch on it. A failed save, rename or board
 * fetch records what was pending in state and calls loginToPlayFab. OnLoginSuccess then reads
 * state to resend the save or rename, or to fetch the board. All status text goes through
 * showText, where the newest call replaces any pending delayed text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;


public class PlayFab_script : MonoBehaviour
{

	private string PLAYFAB_ID;
	private string USER_ID;
    private string USER_NAME;
    private string INPUT_NAME;
    private string SESSION_TICKET;
    /// <summary>
    /// Compared by exact string match in many places, so a misspelt value silently becomes a new
    /// state that no switch handles.
    /// </summary>
    private string state;
    /// <summary>
    /// leaderboard_text is the wide expanded board and leaderboard_smalltext the compact one; both
    /// are rebuilt by OnHiScoreSuccess and extended by OnHiScoreUserSuccess.
    /// </summary>
    private string leaderboard_text;
    private string leaderboard_smalltext;
    private Text txt;
    private Text txtScor;
    private Button smallBtn;
    private Button bigBtn;
    private Image bigImage;
    private GameObject inputFieldGo;
    private InputField inputFieldCo;
    private InputField.SubmitEvent submitEvent;
    /// <summary>
    /// The last value sent as LevelsPassed, kept so it can be resent after a re-login.
    /// </summary>
    private int levPassed;
    /// <summary>
    /// Login attempts since the last success; success paths reset it to zero.
    /// </summary>
    private int tries;
    /// <summary>
    /// True between gameMode and endLevelMode; while set, the small button only toggles the compact
    /// board.
    /// </summary>
    private bool inGame;

    public static PlayFab_script I;

    /// <summary>
    /// The first instance survives scene loads and later copies destroy themselves, so only one
    /// login flow runs.
    /// </summary>
    void Awake ()
    {
        if (I == null)
        {
            I = this;
            GameObject.DontDestroyOnLoad (gameObject);
        }
        else
        {
            Destroy (gameObject);
        }
    }

    // Use this for initialization
    void Start () {

		// Each child path must exist under this object; Find returns null otherwise and the
		// GetComponent call throws.
		smallBtn = transform.Find ("smallBtn").GetComponent<Button>();
		smallBtn.onClick.AddListener(onClickSmall);
		txt = transform.Find ("smallBtn/txt").GetComponent<Text>();
		
		GameObject bigGo = transform.Find ("bigBtn").gameObject;
		inputFieldGo = transform.Find ("InputField").gameObject;
		inputFieldCo = inputFieldGo.GetComponent<InputField>();
		// This event is attached to the input field only when changeName opens it.
		submitEvent = new InputField.SubmitEvent();
		submitEvent.AddListener(SubmitName);
		inputFieldGo.SetActive(false);

		bigBtn = bigGo.GetComponent<Button>();
		bigBtn.onClick.AddListener(onClickBig);
		bigImage = bigGo.GetComponent<Image>();
		txtScor = transform.Find ("bigBtn/txt").GetComponent<Text>();
		// hideHiScore sets state to "ready", which the next assignment overwrites so no tap acts
		// before login.
		hideHiScore();
		
		state = "busy";  

		PlayFabSettings.TitleId = "YOUR_TITLE_ID"; // Set this to your own PlayFab Title ID.
		getRandomUserId();
        // The ID is built once from device values and saved, so later launches log in to the same
        // account through Prefs.I.USER_ID.
        if (string.IsNullOrEmpty(Prefs.I.USER_ID))
        {
		    USER_ID = SystemInfo.deviceUniqueIdentifier;
		    USER_ID += SystemInfo.graphicsDeviceVendorID.ToString ();
		    USER_ID += SystemInfo.graphicsDeviceID.ToString ();
		    USER_ID += SystemInfo.deviceName;
            Prefs.I.USER_ID = USER_ID;
            Prefs.I.save();
        }
		loginToPlayFab ();
	}

    /// <summary>
    /// Seeds from the current date and time fields, so calls within the same second give the same
    /// digits. Each of the 50 digits rounds value×9, which makes 0 and 9 half as likely as the
    /// others.
    /// </summary>
    private string getRandomUserId ()
    {
        UnityEngine.Random.InitState(System.DateTime.Now.Day * System.DateTime.Now.Month + System.DateTime.Now.Year + System.DateTime.Now.Hour * System.DateTime.Now.Minute * System.DateTime.Now.Second);
        string res = string.Empty;
        for (int z = 0; z < 50; z++)
        {
            res += Mathf.Round(UnityEngine.Random.value * 9f).ToString();
        }
        return res;
    }

    public void gameMode ()
    {
        hideLoScore();
        state = "game";
        inGame = true;
        showText ("", 0f, red("> ") + white (USER_NAME) + red(" <"));
    }

    public void endLevelMode ()
    {
        state = "update";
        inGame = false;
        // Without a PlayFab ID nothing is sent; "notLogged" lets the next small-button tap start a
        // login.
        if (!string.IsNullOrEmpty(PLAYFAB_ID))
        {
            updateUserStatistics(Prefs.I.LEVELS_PASSED);
        }
        else
        {
            state = "notLogged";
        }
    }

    private void loginToPlayFab ()
    {
        // Starting from zero, six attempts run (tries 1 to 6), and the seventh call gives up and
        // resets the count. The login error callback does not retry by itself; it waits for a tap.
        if (tries > 5)
        {
            state = "notLogged";
            showText("", 0f, "No connection");
            tries = 0;
        }
        else
        {
            tries++;
            // Asking for profile and statistics with the login lets OnLoginSuccess read the
            // display name and stored level in one round trip.
            var requestLogPlay = new GetPlayerCombinedInfoRequestParams ();
		    requestLogPlay.GetPlayerProfile = true;
		    requestLogPlay.GetPlayerStatistics = true;
		    var loginRequest = new LoginWithCustomIDRequest 
            { 
			    CustomId = Prefs.I.USER_ID,
			    CreateAccount = true,
			    InfoRequestParameters = requestLogPlay
		    };
		    // The callbacks run later, so "Logging" is shown first; on error the error text shows
		    // for two seconds before "Tap to connect".
		    PlayFabClientAPI.LoginWithCustomID (loginRequest, 
			    OnLoginSuccess, 
                error => {
                    state = "notLogged";
                    showText(error.ToString(), 2f, "Tap to connect");
                });
		    showText("", 0f, "Logging");
        }

	}

    private void OnLoginSuccess (LoginResult result)
    {
	    PLAYFAB_ID = result.PlayFabId;
	    SESSION_TICKET = result.SessionTicket;
        // A new account has no profile, so a name is made from the first four characters of the
        // PlayFab ID, such as "Guest_AB12" from "AB12…", and a zero statistic is sent.
        if (result.InfoResultPayload.PlayerProfile == null)
        {
            USER_NAME = "Guest_" + PLAYFAB_ID.Substring (0, 4);
            changeName(USER_NAME);
            updateUserStatistics(0);
        }
        else
        {
            USER_NAME = result.InfoResultPayload.PlayerProfile.DisplayName;
            // Only the first statistic is checked, and the server value replaces the local one
            // only if it is larger, so local progress is never lowered.
            if (result.InfoResultPayload.PlayerStatistics != null && result.InfoResultPayload.PlayerStatistics.Count > 0)
            {
                StatisticValue statValue = result.InfoResultPayload.PlayerStatistics [0];
                if (statValue.StatisticName == "LevelsPassed")
                {
                    int lev = statValue.Value;
                    if (lev > Prefs.I.LEVELS_PASSED)
                    {
                        Prefs.I.LEVELS_PASSED = lev;
                    }
                }
            }
        }
		showText("", 0f, ".Retrieving.");
        // The state left by the failed call picks the follow-up: a pending save resends levPassed,
        // a pending rename resends INPUT_NAME, and anything else fetches the board.
        if (state == "notsaved" || state == "update")
        {
            if (state != "game")
            {
			    updateUserStatistics (levPassed);
            }
        }
        else if (state == "nosaveName")
        {
            if (state != "game")
            {
			    changeName (INPUT_NAME);
            }
        }
        else
        {
            if (state != "game")
            {
			    getHiscoreInfo ();
		    }
        }
    }
	
	public void updateUserStatistics (int val) 
    {
        // Stored before sending so the error path and a later re-login resend the same value.
        levPassed = val;
		var request = new UpdatePlayerStatisticsRequest () 
        {
            Statistics = new List<StatisticUpdate> () 
            {
				new StatisticUpdate () 
                {
                    StatisticName = "LevelsPassed",
					Value = levPassed
				}
			}
		};
		PlayFabClientAPI.UpdatePlayerStatistics (request, 
            result => {
                // Only end-of-level saves and resent saves refresh the board; "saved!" shows for
                // one second, then the name.
                if (state == "update" || state == "notsaved")
                    getHiscoreInfo();
                showText("saved!", 1f, "> " + USER_NAME + " <");
                tries = 0;
            },
            error => {
                // A level-end save keeps state update and any other save is marked notsaved;
                // either way OnLoginSuccess resends levPassed after re-login.
                if (state != "update")
                    state = "notsaved";

                loginToPlayFab();
            }
        );
    }
	
	public void getHiscoreInfo () 
    {
		// Fetches the top ten from rank zero; on error, state "noScore" makes the re-login fall
		// through to fetching again.
		var request = new GetLeaderboardRequest () 
        {
			StatisticName = "LevelsPassed",
			StartPosition = 0,
			MaxResultsCount = 10
		};
		
		PlayFabClientAPI.GetLeaderboard (request, 
            result => OnHiScoreSuccess(result),
            error => {
                state = "noScore";

                loginToPlayFab();
            }
        );
	}

    private void OnHiScoreSuccess(GetLeaderboardResult result)
    {
        // Cleared here so each top-ten fetch starts fresh, while the around-player fetch only
        // appends.
        leaderboard_text = string.Empty;
        leaderboard_smalltext = string.Empty;
        foreach (PlayerLeaderboardEntry entry in result.Leaderboard)
        {
            string leadScore = entry.StatValue.ToString();
            string leadName = entry.PlayFabId;
            // Positions are zero-based, so they are shown plus one.
            string leadPos = (entry.Position + 1).ToString();
            if (!string.IsNullOrEmpty(entry.DisplayName))
            {
                leadName = entry.DisplayName;
            }
            if (entry.PlayFabId == PLAYFAB_ID)
            {
                // Cells are padded to fixed widths (wide 4/20/3, compact 2/5/3). For example, rank
                // 1, "Guest_AB12" with score 7 gives the compact row ">> 1  Guest   7" before the
                // color tags are added.
                leaderboard_text += ">> " + red(padRight(leadPos + ".", 4)) + red(padRight(leadName, 20)) + red(padLeft(leadScore, 3)) + " <<\n";
                leaderboard_smalltext += ">> " + red(padRight(leadPos, 2)) + " " + red(padRight(leadName, 5)) + " " + red(padLeft(leadScore, 3)) + "\n";
                int lev = entry.StatValue;
                if (lev > Prefs.I.LEVELS_PASSED)
                {
                    Prefs.I.LEVELS_PASSED = lev;
                }
                // Finding the player in the top ten marks "isleader"; otherwise a second request
                // fetches the player's own row.
                state = "isleader";
            }
            else
            {
                leaderboard_text += red(padRight(leadPos + ".", 4)) + white(padRight(leadName, 20)) + red(padLeft(leadScore, 3)) + "\n";
                leaderboard_smalltext += red(padRight(leadPos, 2)) + " " + white(padRight(leadName, 5)) + " " + red(padLeft(leadScore, 3)) + "\n";
            }
        }
        if (state == "isleader")
        {
            if (!inGame)
            {
                showLoScore();
            }
            tries = 0;
        }
        else
        {
            if (state != "game")
            {
                getHiscoreInfoUser();
            }
        }
    }

	public void getHiscoreInfoUser () 
    {
		// A count of one asks only for the player's own entry.
		var request = new GetLeaderboardAroundPlayerRequest () 
        {
			StatisticName = "LevelsPassed",
			MaxResultsCount = 1
		};
		
		PlayFabClientAPI.GetLeaderboardAroundPlayer (request, 
            result => OnHiScoreUserSuccess(result),
            error => {
                state = "noScore";

                loginToPlayFab();
            }
        );
	}
	
	private void OnHiScoreUserSuccess (GetLeaderboardAroundPlayerResult result)
    {
		foreach (PlayerLeaderboardEntry entry in result.Leaderboard)
        {
            string leadScore = entry.StatValue.ToString();
            string leadName = entry.PlayFabId;
            string leadPos = (entry.Position + 1).ToString();
            if (!string.IsNullOrEmpty(entry.DisplayName))
            {
                leadName = entry.DisplayName;
            }
            if (entry.PlayFabId == PLAYFAB_ID)
            {
                // The blank line separates the player's own row from the top-ten block above.
                leaderboard_text += "\n";
                leaderboard_text += ">> " + red(padRight(leadPos + ".", 4)) + red(padRight(leadName, 20)) + red(padLeft(leadScore, 3)) + " <<\n";
                leaderboard_smalltext += "\n";
                leaderboard_smalltext += ">> " + red(padRight(leadPos, 2)) + " " + red(padRight(leadName, 5)) + " " + red(padLeft(leadScore, 3)) + "\n";
                int lev = entry.StatValue;
                if (lev > Prefs.I.LEVELS_PASSED)
                {
                    Prefs.I.LEVELS_PASSED = lev;
                }
            }
            else
            {
                // A returned row that is not this player is reported as "no data" for the current
                // name.
                showText("", 0f, white ("no (") + red (USER_NAME) + white (") data"));
            }			
		}
        tries = 0;
        if (state != "game")
        {
            showLoScore();
        }
    }

    /// <summary>
    /// An empty name opens the input field and waits; any other name is submitted at once.
    /// </summary>
    private void changeName(string name)
    {
        if (name == string.Empty)
        {
            state = "changeName";
            inputFieldGo.SetActive(true);
            // Replacing onEndEdit means that finishing the edit calls SubmitName with the typed
            // text.
            inputFieldCo.onEndEdit = submitEvent; 
            inputFieldCo.Select();
            inputFieldCo.ActivateInputField ();
        }
        else
        {
            SubmitName (name);
        }
    }

    private void SubmitName(string dName)
    {
        if (!string.IsNullOrEmpty(dName))
        {
            // Kept so a rename that fails can be resent by OnLoginSuccess under "nosaveName".
            INPUT_NAME = dName; 
            state = "changing";
            showText("", 0f, "changing name");
            inputFieldGo.SetActive(false);
            PlayFabClientAPI.UpdateUserTitleDisplayName(
                new UpdateUserTitleDisplayNameRequest { DisplayName = dName }, 
                result => {
                    state = "changed";
                    USER_NAME = dName;
                    showText("", 0f, red("(new) ") + white (USER_NAME) + "\nTap to refresh");
                    tries = 0;
                }, 
                error => {
                    state = "nosaveName";
                    loginToPlayFab();
                });
        }
        else
        {
            // An empty submission sends nothing and returns to the expanded view.
            inputFieldGo.SetActive(false);
            state = "expanded";
            showText("", 0f, "> " + red (USER_NAME) + " <\n" + white ("Tap to change Username"));
        }
    }

    private void showText(string prevText, float delay, string baseText)
    {
        // Cancels any delayed text still pending so the newest message wins; this also stops every
        // other coroutine on this component.
        StopAllCoroutines();
        StartCoroutine(showTextCoroutine(prevText, delay, baseText));
    }
     
    /// <summary>
    /// Shows prevText for delay seconds, then replaces it with baseText.
    /// </summary>
    private IEnumerator<WaitForSeconds> showTextCoroutine(string prevText, float delay, string baseText)
    {
        txt.text = prevText;
        yield return new WaitForSeconds(delay);
        txt.text = baseText;
    }

    private void onClickSmall ()
    {
        // During a game the tap toggles the compact board; otherwise state decides, and states
        // without a case ignore the tap.
        if (inGame)
        {
            showLoScoreInGame();
        }
        else
        {
            switch (state)
            {
                case "notLogged":
                    loginToPlayFab();
                    break;
                case "ready":
                    showHiScore();
                    break;
                case "changed":
                    getHiscoreInfo();
                    break;
                case "expanded":
                    changeName(string.Empty);
                    break;
                case "game":
                    showLoScoreInGame();
                    break;
            }
        }
    }

    private void onClickBig ()
    {
        // While a name is being entered, the tap submits INPUT_NAME; in every other state it
        // collapses to the compact board.
        switch (state)
        {
            case "changeName":
                SubmitName(INPUT_NAME);
                break;
            default:
                showLoScore();
                break;
        }
    }

    /// <summary>
    /// Right-aligned compact board with the big button hidden; "ready" makes the next small tap
    /// expand it.
    /// </summary>
    private void showLoScore()
    {
        txtScor.text = leaderboard_smalltext;
        txtScor.alignment = TextAnchor.MiddleRight;
        bigBtn.enabled = false;
        bigImage.enabled = false;
		txtScor.enabled = true;
        state = "ready";
        showText ("", 0f, "> " + USER_NAME + " <\n" + red ("Tap to expand"));
    }

    private void showLoScoreInGame()
    {
        txtScor.text = leaderboard_smalltext;
        txtScor.alignment = TextAnchor.MiddleRight;
        bigBtn.enabled = false;
        bigImage.enabled = false;
        // Each call flips visibility, and state stays "game" so taps keep toggling.
        if (txtScor.enabled == false)
        {
            txtScor.enabled = true;
        }
        else
        {
            txtScor.enabled = false;
        }
        state = "game";
    }

    private void hideLoScore()
    {
        bigBtn.enabled = false;
        bigImage.enabled = false;
        txtScor.enabled = false;
    }

    /// <summary>
    /// Enabling the big button lets a tap on it collapse the board through the default case of
    /// onClickBig.
    /// </summary>
    private void showHiScore()
    {
        txtScor.text = leaderboard_text;
        txtScor.alignment = TextAnchor.MiddleCenter;
        bigBtn.enabled = true;
        bigImage.enabled = true;
        txtScor.enabled = true;
        state = "expanded";
        showText ("", 0f, "> " + red (USER_NAME) + " <\n" + white ("Tap to change Username"));
    }

    private void hideHiScore()
    {
        txtScor.text = "";
        bigBtn.enabled = false;
        bigImage.enabled = false;
        txtScor.enabled = false;
        state = "ready";
        showText ("", 0f, "> Highscores <");
    }

    /// <summary>
    /// These wrap text in Unity rich-text color tags; padding is applied before wrapping so the
    /// tags are not counted in column widths.
    /// </summary>
    private string white(string str)
    {
        return "<color=white>" + str + "</color>";
    }

    private string red(string str)
    {
        return "<color=red>" + str + "</color>";
    }

    /// <summary>
    /// Returns exactly col characters by cutting or appending spaces; ("7.", 4) gives "7.  " and
    /// ("Guest_AB12", 5) gives "Guest".
    /// </summary>
    private string padRight(string str, int col)
    {
        if (str.Length > col)
        {
            str = str.Substring(0, col);
        }
        else if (str.Length < col)
        {
            string empty = string.Empty;
            for (int i = 0; i < col - str.Length; i++)
            {
                empty += " ";
            }
            str += empty;
        }
        return str;
    }

    /// <summary>
    /// Same width rule with leading spaces; ("12", 3) gives " 12", and cutting keeps the left part,
    /// so "1234" gives "123".
    /// </summary>
    private string padLeft(string str, int col)
    {
        if (str.Length > col)
        {
            str = str.Substring(0, col);
        }
        else if (str.Length < col)
        {
            string empty = string.Empty;
            for (int i = 0; i < col - str.Length; i++)
            {
                empty += " ";
            }
            str = empty + str;
        }
        return str;
    }

    void OnDestroy ()
    {
        
    }

}
