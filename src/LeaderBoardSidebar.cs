/*
 * Highlights one of five league buttons, found as the children League1 to League5, by scaling it
 * and shifting its z. Clicks go to the RankingView on Parent, and SelectLeague takes a 1-based
 * index.
 */
using UnityEngine;
using System;

public class LeaderBoardSidebar : MonoBehaviour
{
	private Transform[] _leagueButtons;
	private bool _initialized;
	private Transform _selectedButton;
	public GameObject Parent;
	/// <summary>
	/// Initialize replaces these values with .85 for normal and 1.2 for selected.
	/// </summary>
	Vector3 NormalScale = new Vector3(1f, 1f, 1f);
	Vector3 SelectedScale = new Vector3(1.1f, 1.1f, 1f);
	
	void Awake()
	{
		if(!_initialized)
		{
			Initialize();
		}
	}
		
	private void Initialize()
	{
		_leagueButtons = new Transform[5];
		NormalScale = new Vector3(.85f, .85f, 1f);
		SelectedScale = new Vector3(1.2f, 1.2f, 1f);
		
		for(int i = 0; i < 5; i++)
		{
			// Each child League1 to League5 must exist under this transform.
			_leagueButtons[i] = transform.FindChild("League" + (i+1).ToString());
			_leagueButtons[i].localScale =  NormalScale;
		}
	}
	
	public void LeagueButtonClickHandler(int leagueIndex)
	{
		Parent.GetComponent<RankingView>().LeagueButtonClickHandler(leagueIndex);
	}
	
	public void SelectLeague(int index)
	{
		// Throws before any state changes, so the current selection stays as it is.
		if (index < 1 || index > 5)
		{
			throw new ArgumentOutOfRangeException("index", "league index should be between 1 and 5");
		}
		
		Vector3 pos;
		// The previous selection goes back to normal scale and z 0 before the new one is scaled up
		// and moved to z -.5.
		if(_selectedButton != null)
		{
			_selectedButton.localScale =  NormalScale;
			pos = _selectedButton.localPosition;
			pos.z = 0;
			_selectedButton.localPosition = pos;
		}
		
		print("INDEX " + index.ToString());
		
		_selectedButton = _leagueButtons[index-1];
		_selectedButton.localScale = SelectedScale;
		
		pos = _selectedButton.localPosition;
		pos.z = -.5f;
		_selectedButton.localPosition = pos;
	}
}
