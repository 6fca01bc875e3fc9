/*
 * Drives the leaderboard panel. On first use it finds its child widgets, builds a pool of row
 * objects and subscribes to league-stat updates; after that, each opening either registers the
 * player or fetches their rank. Most requests are chained through one-shot service events: a
 * handler is attached for a request and detaches itself when it fires, giving the flow register,
 * then rank, then a high-score submit if the local best is higher, then league stats and share
 * ratio. The saved "registered" flag gates most requests, and currentLeague tells the stats
 * handler whether the shown league is the player's own.
 */
using SuperShoot.LeaderBoard;
using UnityEngine;

public class RankingView : MonoBehaviour {
	/// <summary>
	/// Saved-flag key; once true, Sync skips registration and requests go out with the stored
	/// member id.
	/// </summary>
	public const string KEY_REGISTERED = "registered";
	public const string KEY_NEW_HIGH_SCORE = "newHighScore";
	/// <summary>
	/// Prefab cloned 100 times by InitGrid; each clone needs a RankItemRenderer, which
	/// LeagueStatsUpdated fetches by type.
	/// </summary>
	public GameObject ItemRenderer;

	private LeaderBoardWrapper _service;
	private long _memberId;

	private Transform _grid;
	private bool _initialized;
	/// <summary>
	/// Row pool indexed by entry position in LeagueStatsUpdated, so it must hold at least as many
	/// rows as a league list can return.
	/// </summary>
	private Transform[] _gridItems;

	private ShareRatioBar _ratioBar;
	private LeaderBoardSidebar _sidebar;
	/// <summary>
	/// League id of the last stats request, compared with CurrentRank.leagueId to decide whether to
	/// highlight and scroll to the player's row.
	/// </summary>
	private int currentLeague;

	public void StartLeaderBoardPanel ()
    {
		// Initialize runs only once, so the row pool and the LeagueStatsUpdated subscription are
		// not duplicated; Sync runs on every opening.
		if (!_initialized) {
			Initialize();
		}
		Sync();
	}

	private void Initialize ()
    {
		_initialized = true;
		_grid = transform.FindChild("ParentLeaderBoard/ItemsPanel/Items");
		// May be a member id saved in an earlier session; RegisterCompleteHandler refreshes it
		// after a first successful registration.
		_memberId = SaveLoadManager.LoadMemberID();
		
		_service = gameObject.GetComponent<LeaderBoardWrapper>();
		
		_ratioBar = transform.FindChild("ParentLeaderBoard/ShareRatioBar").GetComponent<ShareRatioBar>();
		_sidebar = transform.FindChild("ParentLeaderBoard/Sidebar").GetComponent<LeaderBoardSidebar>();
		
		InitGrid();
		
		// Stays subscribed for the object's lifetime, unlike the handlers below that remove
		// themselves.
		_service.LeagueStatsUpdated += LeagueStatsUpdated;
	}
	
	private void Sync ()
    {
		// Registered players go straight to fetching their rank; others register first and
		// RegisterCompleteHandler continues the chain.
		if (SaveLoadManager.LaodKeyWithString(KEY_REGISTERED))
        {
			GetRank();
		}
        else
        {
			RegisterUser();
		}
	}
	
	/// <summary>
	/// This can run before the panel has ever opened, so it initializes the panel as the first
	/// opening would.
	/// </summary>
	public void SubmitScoreInGame ()
    {
		if (!_initialized)
        {
			Initialize();
		}
		if (SaveLoadManager.LaodKeyWithString(KEY_REGISTERED))
        {
			// Submits the best distance without attaching a completion handler, so the panel
			// itself is not refreshed here.
			_service.SubmitDistance(SaveLoadManager.LoadMemberID(), Mathf.FloorToInt(MainGameController.Instance.Player.AdjustedBestDistance));
		}
        else
        {
			RegisterUser();
		}
	}
	
	private void SubmitHighScore ()
    {
		// The handler is attached before the request so it is in place when the service raises
		// HighScoreSubmitDone.
		_service.HighScoreSubmitDone += HighScoreSubmitDoneHandler;
		_service.SubmitDistance(SaveLoadManager.LoadMemberID(), Mathf.FloorToInt(MainGameController.Instance.Player.AdjustedBestDistance));
	}
	
	private void HighScoreSubmitDoneHandler ()
    {
		_service.HighScoreSubmitDone -= HighScoreSubmitDoneHandler;
		SelectLeague(_service.CurrentRank.leagueId);
		UpdateRatio();
	}
	
	public void LeagueButtonClickHandler (int index)
    {
		// For a new player the flag is set only when registration completes, so SelectLeague below
		// returns early and the chosen league is not loaded yet.
		RegisterUser();
		SelectLeague(index);
	}
	
	private void SelectLeague (int index)
    {
		if (!SaveLoadManager.LaodKeyWithString(KEY_REGISTERED)) return;
		currentLeague = index;
		_sidebar.SelectLeague(index);
		_service.GetLeagueStats(_memberId, (short) index, 0);
		
	}
	private void GetRank ()
    {
        if (!SaveLoadManager.LaodKeyWithString(KEY_REGISTERED)) return;

        // One-shot: GetRankHandler removes itself, so repeated openings don't stack handlers.
        _service.RankRecieved += GetRankHandler;
        _service.GetCurrentRank(_memberId);
	}
	
	private void GetRankHandler ()
    {
		_service.RankRecieved -= GetRankHandler;
		// Example: a stored distance of 1200 against a local best of 1350.7, floored to 1350,
		// submits the higher score first; at 1350 against 1350 the stored rank is shown as is.
		if (_service.CurrentRank.distance < Mathf.FloorToInt(MainGameController.Instance.Player.AdjustedBestDistance))
        {
			SubmitHighScore();
		}
        else
        {
			SelectLeague(_service.CurrentRank.leagueId);
			UpdateRatio();
		}
	}
	
	private void TimeUpdatedHandler ()
    {
		_service.TimeUpdated -= TimeUpdatedHandler;
		Sync();
	}
	private void UpdateRatio ()
    {
		if (!SaveLoadManager.LaodKeyWithString(KEY_REGISTERED)) return;
		// The request goes out before RatioRetrievedHandler is attached, so this depends on the
		// service raising RatioRetrieved after this call returns.
		_service.GetGamersRatio(SaveLoadManager.LoadMemberID(), 1);
		_service.RatioRetrieved += RatioRetrievedHandler;
	}
	
	private void RatioRetrievedHandler ()
    {
		Debug.Log(_service.TopBlueMembersCount + "  Red : " + _service.TopRedMembersCount);
		_service.RatioRetrieved -= RatioRetrievedHandler;
		// Skips the update when both counts are zero, avoiding a division by zero; the bar keeps
		// its previous value. Example: blue 30, red 70 gives 30 / 100 = 0.3.
		if (_service.TopBlueMembersCount + _service.TopRedMembersCount > 0)
			_ratioBar.SetValue((float)_service.TopBlueMembersCount / (_service.TopRedMembersCount + _service.TopBlueMembersCount));
	}
	
	private void RegisterUser ()
    {
		if (SaveLoadManager.LaodKeyWithString(KEY_REGISTERED)) return;
		_service.SubmitComplete += RegisterCompleteHandler;
		// The player name comes from PlayerPrefs, and the game key selects the team variant of the
		// board.
		_service.SubmitMemberProfile(PlayerPrefs.GetString("PlayerName"), MainGameController.Instance.Player.currentLevel, "YOUR_DEVICE_ID", GetGameKey());
	}
	
	private void RegisterCompleteHandler ()
    {
		_service.SubmitComplete -= RegisterCompleteHandler;
		// A failed registration is tried again on the next opening.
		if (!_service.SubmitDone) return;
		// Stored both in saved data and in the field, so later calls in this session, such as
		// SelectLeague and GetRank, use the new id.
		SaveLoadManager.SaveMemberID(_service.MemberID);
		_memberId = _service.MemberID;
		SaveLoadManager.SaveKeyWithString(KEY_REGISTERED, true);
		
		// In the shop state the full rank chain runs; in any other state only the best distance is
		// submitted.
		if (MainGameController.Instance.IsActiveState(HelperClasses.MainGameManagerStates.Shop))
        {
			GetRank();
		}
        else
        {
			_service.SubmitDistance(SaveLoadManager.LoadMemberID(), (int)MainGameController.Instance.Player.AdjustedBestDistance);
		}
	}
	
	private void InitGrid ()
    {
		// Rows start inactive; LeagueStatsUpdated activates as many as there are entries.
		_gridItems = new Transform[100];
		for (int i = 0; i < 100; i++)
        {
			GameObject go = (GameObject)Instantiate(ItemRenderer);
			go.transform.parent = _grid;
			// Assigning transform.parent keeps world scale, so the local scale is reset to 1 to
			// match the grid.
			go.transform.localScale = new Vector3(1, 1, 1);
			_gridItems[i] = go.transform;
			go.SetActive(false);
		}
	}
	private void LeagueStatsUpdated ()
    {
		int count = 0;
        // Null stats count as an empty list, so every row is hidden.
        if(_service.LeagueStats == null) count = 0;
        else 
		    count = _service.LeagueStats.Count;
		
		int userPosition = -1;
		// The player's row is searched for only when the displayed league is the player's own
		// league.
		if (_service.CurrentRank.leagueId == currentLeague)
        {
			for (int i = 0; i < count; i++)
            {
                // The first entry whose distance is not above the player's is overwritten in place
                // with the player's data. Example: distances 900, 800, 700 and a player at 800
                // replace entry 1.
                if(_service.LeagueStats[i].distance <= _service.CurrentRank.distance)
                {
                    userPosition = i;
					_service.LeagueStats[i].distance = _service.CurrentRank.distance;
					_service.LeagueStats[i].gameKey = GetGameKey();
					_service.LeagueStats[i].memberName = _service.CurrentRank.memberName;
					break;
				}
			}
		}
		for (int i = 0; i < count; i++)
        {
			Transform tempItem = _gridItems[i];
			tempItem.gameObject.SetActive(true);
			RankItemRenderer itemRenderer = tempItem.gameObject.GetComponent<RankItemRenderer>();
			LeaderBoardEntity entity = _service.LeagueStats[i];
            if(_service.CurrentRank != null && (_service.CurrentRank.leagueId == currentLeague) && userPosition == i)
            {
                itemRenderer.SetData(entity, true);
            }
            else
            {
                itemRenderer.SetData(entity, false);
            }
		}
		// Hides rows left over from a longer previous list.
		for (int i = count; i < _grid.childCount; i++)
        {
			_gridItems[i].gameObject.SetActive(false);
		}
		
		_grid.GetComponent<UIGrid>().Reposition();
		if (_service.CurrentRank.leagueId == currentLeague)
        {
			// Scrolls the list so the player's row is near the top, assuming rows 80 units apart;
			// example: userPosition 3 gives y = 240.
			_grid.parent.localPosition = new Vector3(_grid.parent.localPosition.x, userPosition * 80, _grid.parent.localPosition.z);
		}
        else
        {
			_grid.parent.localPosition = new Vector3(_grid.parent.localPosition.x, 0, _grid.parent.localPosition.z);
		}
		// The clip centre moves opposite to the panel's y, so the 600 by 300 visible window stays
		// in place on screen while the content scrolls.
		_grid.parent.GetComponent<UIPanel>().clipRange = new Vector4(0, -_grid.parent.localPosition.y, 600, 300);	
	}

    private static string GetGameKey()
    {
        // Chooses which team's leaderboard the service uses.
        if (MainGameController.Instance.currentGameVersion == HelperClasses.GameVersions.Esteghlal)
        {
            return LeaderBoardWrapper.SUPER_SHOOT_ESTEGHLAL;
        }
        
		return LeaderBoardWrapper.SUPER_SHOOT_PERSPOLIS;
    }
}
