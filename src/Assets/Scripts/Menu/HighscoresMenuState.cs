/*
 * Shows the locally stored highscores in a ten-row table. Enter turns each non-negative score into
 * display strings, fills the table and shows the back button. Update leaves on the MENU button or
 * a back-button touch, going to the cover screen when toCoverMenu is set and to the main menu
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighscoresMenuState : MenuState
{
	/// <summary>
	/// Set before entering to return to the cover screen; Leave clears it.
	/// </summary>
	public bool toCoverMenu = false;
	protected bool back = false;
	
	protected struct ScoreLabel
	{
		public string name;
		public string score;
		public string level;
	}
	protected LinkedList<ScoreLabel> scoreLabels;
	
	public HighscoresMenuState(MenuController menuController) : base(menuController)
	{
	}

	public override void Enter()
	{
		back = false;
		scoreLabels = new LinkedList<ScoreLabel>();
		
		LinkedList<PlayerScore> scores = PlayerData.GetPlayersScores();
		foreach(PlayerScore playerScore in scores)
		{
			if(playerScore.score >= 0)
			{
				// Levels are stored from 0 and shown from 1, e.g. a stored level 0 displays as
				// "1".
				scoreLabels.AddLast(new ScoreLabel(){name = playerScore.name, score = playerScore.score.ToString(), level = (playerScore.level+1).ToString()});
			}
		}
		
		SetMenu();
		menuController.backButton.SetActiveRecursively(true);
		
		if(menuController.mainMenuState.inGame)
			menuController.menuFrame.active = true;
		
		base.Enter();
	}
	
	public override void Leave()
	{
		base.Leave();
		toCoverMenu = false;
		menuController.highscoreMenu.gameObject.SetActiveRecursively(false);
		menuController.menuFrame.active = false;
		menuController.backButton.SetActiveRecursively(false);
	}
	
	public override void Update()
	{
		base.Update();
		
		back |= CustomInput.GetButtonUp("MENU");
		if(MenuUserInput.touchPhase == TouchPhase.Ended && MenuUserInput.touchedGameObject == menuController.backButton)
		{
			back = true;
		}
		
		if(back)
		{
			if(toCoverMenu)
			{
				menuController.currentMenuState = menuController.coverMenuState;
			}
			else
			{
				menuController.currentMenuState = menuController.mainMenuState;
			}
		}
	}

	private void SetMenu()
	{
		// Activating the whole panel first restores rows hidden on an earlier visit.
		menuController.highscoreMenu.gameObject.SetActiveRecursively(true);
		
		ClearMenuObjects();
		AddMenuObject(menuController.backButton, menuController.backButtonText.gameObject);
	
		if(scoreLabels.Count > 0)
		{
			int i = 0;
			foreach(ScoreLabel scoreLabel in scoreLabels)
			{
				menuController.highscoreMenu.playerName[i].Text = scoreLabel.name;
				menuController.highscoreMenu.playerScore[i].Text = scoreLabel.score;
				menuController.highscoreMenu.playerLevel[i].Text = scoreLabel.level;
				++i;
			}
		
			// Rows from the entry count up to 9 are hidden, e.g. 4 entries leave rows 4 through 9
			// hidden.
			for(int j = scoreLabels.Count; j < 10; ++j)
			{
				menuController.highscoreMenu.playerName[j].gameObject.active = false;
				menuController.highscoreMenu.playerScore[j].gameObject.active = false;
				menuController.highscoreMenu.playerLevel[j].gameObject.active = false;
			}
		}
		else
		{
			// With no entries, the first row shows dashes and all the others are hidden.
			menuController.highscoreMenu.playerName[0].Text = "-";
			menuController.highscoreMenu.playerScore[0].Text = "-";
			menuController.highscoreMenu.playerLevel[0].Text = "-";
			
			for(int j = 1; j < 10; ++j)
			{
				menuController.highscoreMenu.playerName[j].gameObject.active = false;
				menuController.highscoreMenu.playerScore[j].gameObject.active = false;
				menuController.highscoreMenu.playerLevel[j].gameObject.active = false;
			}
		}
	}
}
