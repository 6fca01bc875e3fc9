/*
 * Passes a click to the LeaderBoardSidebar on Parent, using Rank as the 1-based league index.
 */
using UnityEngine;

public class LeagueButton : MonoBehaviour
{
	public GameObject Parent;
	public int Rank = 1;
	
	void OnClick()
	{
		Parent.GetComponent<LeaderBoardSidebar>().LeagueButtonClickHandler(Rank);
	}
}
