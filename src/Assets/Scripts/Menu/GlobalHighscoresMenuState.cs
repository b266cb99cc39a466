/*
 * Shows the online highscore table. Enter takes the best local score, shows the connecting panel
 * and starts LoadHighscores on the controller. LoadHighscores publishes that score, fetches the
 * global ranking and then the username before filling the table. A failing step routes to the
 * error state through handleError, but only while this state is still current. Enter does not
 * activate the back button, but the MENU button leaves at any time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GlobalHighscoresMenuState : MenuState
{
	/// <summary>
	/// When true, leaving goes to the cover screen instead of the main menu; Leave resets it, so it
	/// affects one visit only.
	/// </summary>
	public bool toCoverMenu = false;
	protected bool back = false;
	
	protected struct ScoreLabel
	{
		public string name;
		public string score;
		public string position;
	}
	/// <summary>
	/// Replaced by a new list on every Enter; LoadHighscores compares its own snapshot against this
	/// field to detect a later Enter.
	/// </summary>
	protected LinkedList<ScoreLabel> scoreLabels;
	
	public GlobalHighscoresMenuState(MenuController menuController) : base(menuController)
	{
	}

	public override void Enter()
	{
		back = false;
		ClearMenuObjects();
		
		scoreLabels = new LinkedList<ScoreLabel>();
		LinkedList<PlayerScore> scores = PlayerData.GetPlayersScores();
		
		// Negative local scores never raise the maximum, so an empty or all-negative list
		// publishes 0.
		int maxScore = 0;
		foreach(PlayerScore playerScore in scores)
		{
			if(playerScore.score > maxScore)
			{
				maxScore = playerScore.score;
			}
		}
		
		menuController.connectingMenu.gameObject.SetActiveRecursively(true);
		// The coroutine runs on the controller and keeps going after Leave; the snapshot and
		// current-state checks inside it guard against a screen that has already been left.
		menuController.StartCoroutine(LoadHighscores(maxScore));
		
		if(menuController.mainMenuState.inGame)
			menuController.menuFrame.active = true;
	}
	
	protected IEnumerator LoadHighscores(int maxScore)
	{
		bool error = false;
		// Snapshot of the list this run fills; if Enter runs again meanwhile, scoreLabels points
		// to a new list and this run stops before filling.
		LinkedList<ScoreLabel> labels = scoreLabels;
		
		// Each step waits for the nested coroutine; an error callback sets error, so the later
		// steps are skipped.
		yield return menuController.StartCoroutine(AccountManager.instance.PublishScore(PuyoGame.instance.scoreTableId, maxScore, null, (errorMessage) =>
		{
			error = true;
			handleError(errorMessage);
		}));
		
		if(error)
		{
			yield break;
		}
		
		ScoreBoard.PlayerScore[] playerScores = null;
		yield return menuController.StartCoroutine(AccountManager.instance.GetGlobalRanking(PuyoGame.instance.scoreTableId, (newPlayerScores) =>
		{
			playerScores = newPlayerScores;
		}, (errorMessage) =>
		{
			error = true;
			handleError(errorMessage);
		}));
		
		if(error || labels != scoreLabels)
		{
			yield break;
		}
		
		if(playerScores != null)
		{
			foreach(ScoreBoard.PlayerScore playerScore in playerScores)
			{
				// Entries with a negative score are dropped, so fewer than ten rows can be shown.
				if(playerScore.score >= 0)
				{
					scoreLabels.AddLast(new ScoreLabel(){name = playerScore.username, score = playerScore.score.ToString(), position = playerScore.position.ToString()});
				}
			}
		}
		
		yield return menuController.StartCoroutine(AccountManager.instance.GetUsername(username =>
		{
			menuController.connectingMenu.gameObject.SetActiveRecursively(false);
			// Fills the table only if no other state and no later Enter has taken over while the
			// requests were running.
			if(menuController.currentMenuState == this && labels == scoreLabels)
			{
				SetMenu(username);
				menuController.backButton.SetActiveRecursively(true);
			}
		}, (errorMessage) =>
		{
			error = true;
			handleError(errorMessage);
		}));
	}
	
	public override void Leave()
	{
		base.Leave();
		toCoverMenu = false;
		menuController.globalHighscoreMenu.gameObject.SetActiveRecursively(false);
		menuController.connectingMenu.gameObject.SetActiveRecursively(false);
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

	private void SetMenu(string username)
	{
		// Activating the whole panel first brings back rows hidden on an earlier visit before the
		// loops below hide the unused ones again.
		menuController.globalHighscoreMenu.gameObject.SetActiveRecursively(true);
	
		if(scoreLabels.Count > 0)
		{
			int i = 0;
			foreach(ScoreLabel scoreLabel in scoreLabels)
			{
				menuController.globalHighscoreMenu.playerName[i].Text = scoreLabel.name;
				// The player's own row has its modifier removed; every other row gets the gradient
				// modifier.
				if(scoreLabel.name == username)
				{
					menuController.globalHighscoreMenu.playerName[i].Modifier = null;
					menuController.globalHighscoreMenu.playerScore[i].Modifier = null;
					menuController.globalHighscoreMenu.playerLevel[i].Modifier = null;
				}
				else
				{
					menuController.globalHighscoreMenu.playerName[i].Modifier = menuController.gradientTextModifier;
					menuController.globalHighscoreMenu.playerScore[i].Modifier = menuController.gradientTextModifier;
					menuController.globalHighscoreMenu.playerLevel[i].Modifier = menuController.gradientTextModifier;
				}
				menuController.globalHighscoreMenu.playerScore[i].Text = scoreLabel.score;
				menuController.globalHighscoreMenu.playerLevel[i].Text = scoreLabel.position;
				++i;
			}
		
			// With 3 entries, rows 3 through 9 are hidden.
			for(int j = scoreLabels.Count; j < 10; ++j)
			{
				menuController.globalHighscoreMenu.playerName[j].gameObject.active = false;
				menuController.globalHighscoreMenu.playerScore[j].gameObject.active = false;
				menuController.globalHighscoreMenu.playerLevel[j].gameObject.active = false;
			}
		}
		else
		{
			// With no entries, row 0 shows dashes and rows 1 through 9 are hidden.
			menuController.globalHighscoreMenu.playerName[0].Text = "-";
			menuController.globalHighscoreMenu.playerScore[0].Text = "-";
			menuController.globalHighscoreMenu.playerLevel[0].Text = "-";
			
			for(int j = 1; j < 10; ++j)
			{
				menuController.globalHighscoreMenu.playerName[j].gameObject.active = false;
				menuController.globalHighscoreMenu.playerScore[j].gameObject.active = false;
				menuController.globalHighscoreMenu.playerLevel[j].gameObject.active = false;
			}
		}
		
		// Only the back button is registered, since Enter already cleared the list; the handle is
		// shown on it when key navigation is on.
		MenuObject current_back_button = new MenuObject(menuController.backButton, menuController.backButtonText.gameObject);
		AddMenuObject(current_back_button);
		if(enableKeyNavigation)
			ShowHandle(current_back_button);
	}
	
	private void handleError(string errorMessage)
	{
		// Late callbacks from a coroutine whose state has been left do nothing here.
		if(menuController.currentMenuState == this)
		{
			menuController.errorState.message = LanguageManager.Instance["connection_error"];
			// After the error, OK leads to the main menu rather than back into this screen.
			menuController.errorState.backMenuState = menuController.mainMenuState;
			menuController.currentMenuState = menuController.errorState;
		}
	}
}
