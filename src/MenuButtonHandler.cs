/*
 * Switches among four menu panels: a click shows only this button's panel and refreshes the
 * objectives or leaderboard content, while the PlayButtonClicked message hides every panel and the
 * HUD.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class MenuButtonHandler : MonoBehaviour 
{
	public GameObject shopPanel;
	public GameObject bankPanel;
	public GameObject leaderBoardPanel;
	public GameObject objectivesPanel;
	
	public enum menuTypes{
		shop,
		bank,
		leaderBoard,
		objectives
	}

	public menuTypes relatedMenu;

	public Dictionary<menuTypes,GameObject> menuPanels;

	/// <summary>
	/// All four enum values must be added as keys, since OnClick and hideAll index every one of
	/// them.
	/// </summary>
	void Start()
	{
		//find each of these and deactivate them, only ativate the pressed one.
		menuPanels = new Dictionary<menuTypes, GameObject>();
		menuPanels.Add(menuTypes.bank,bankPanel);
		menuPanels.Add (menuTypes.leaderBoard,leaderBoardPanel);
		menuPanels.Add (menuTypes.objectives,objectivesPanel);
		menuPanels.Add (menuTypes.shop,shopPanel);
		Messenger.AddListener ("PlayButtonClicked",hideAll);

	}


	void OnClick()
	{
		foreach (menuTypes m in Enum.GetValues(typeof(menuTypes))) 
		{
			// Each panel is set active only if it is this button's related menu, so the others are
			// hidden in the same pass.
			menuPanels[m].SetActive(m == relatedMenu);
		}

		if (relatedMenu == menuTypes.objectives) 
		{
			//update list here
			objectivesPanel.GetComponent<PanelObjectiveHandler>().showObjectives();
		}
		if(relatedMenu == menuTypes.leaderBoard)
		{
			// The RankingView sits on the leaderboard panel's parent, not on the panel itself.
			leaderBoardPanel.transform.parent.GetComponent<RankingView>().StartLeaderBoardPanel();
		}
	}

	void hideAll()
	{
		foreach(menuTypes m in Enum.GetValues(typeof(menuTypes)))
		{
			if(menuPanels[m] != null)
			{
				menuPanels[m].SetActive(false);
			}
		}
		GameObject.FindGameObjectWithTag("UIMANAGER").GetComponent<UIManager>().ShowHUD(false);

	}
}
