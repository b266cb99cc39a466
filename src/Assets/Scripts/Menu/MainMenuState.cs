/*
 * Drives the combined main and pause menu, with inGame choosing between them. Enter clears every
 * action flag, activates and lays out the buttons that apply, and either restores the title scene
 * or shows the frame over a running game. Update turns a released touch into at most one set flag
 * and toggles audio. It then maps MENU to resume in game or exit otherwise, and switches state for
 * the first set flag in a fixed priority order. The resumeGame and exit flags, and startNewGame
 * after the first play, cause no switch here and stay readable as public fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuState : MenuState
{
	/// <summary>
	/// True when the menu was opened over a running game; the cover and error states reset it when
	/// they return to a fresh main menu.
	/// </summary>
	public bool inGame = false;
	
	public bool purchase = false;
	public bool resumeGame = false;
	public bool startNewGame = false;
	public bool account = false;
	public bool localHighScores = false;
	public bool globalHighScores = false;
	public bool help = false;
	public bool credits = false;
	public bool exit = false;
	public bool mainManu = false;
	
	/// <summary>
	/// Current sound setting; CoverMenuState loads it from PlayerData, and Update applies it to
	/// both audio managers every frame.
	/// </summary>
	public bool audioOn = true;
	
	public MainMenuState(MenuController menuController) : base(menuController)
	{
	}

	public override void Enter()
	{	
		purchase = false;
		resumeGame = false;
		startNewGame = false;
		account = false;
		localHighScores = false;
		globalHighScores = false;
		help = false;
		credits = false;
		exit = false;
		mainManu = false;
		
		SetMenuAndPosition();

		// Out of game, the board is cleared and menu music starts; in game, only the frame is
		// shown and the board is left as it is.
		if(!inGame)
		{
			menuController.menuBackGround.active = true;
			menuController.mainResumeMenu.title.active = true;
			
			PuyoGame.instance.HideGameOverIcon();
			PuyoGame.instance.DestroyPieces();
			PuyoGame.instance.karmaBar.currentSize = 0;
			MusicManager.instance.PlayMusicMenu();
		}
		else
		{
			menuController.menuFrame.active = true;
		}
		
		menuController.game.levelGraphics.gameObject.active = false;
		
		base.Enter();
	}
	
	public override void Leave()
	{
		menuController.menuFrame.active = false;
		menuController.mainResumeMenu.title.active = false;
		base.Leave();
		
		menuController.mainResumeMenu.gameObject.SetActiveRecursively(false);
	}
	
	public override void Update()
	{
		base.Update();
		
		if(MenuUserInput.touchPhase == TouchPhase.Ended)
		{
			// Each flag is assigned from its own equality test, so one released touch sets at most
			// one flag, and a touch on nothing clears them all.
			purchase = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.purchaseButton.gameObject);
			resumeGame = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.resumeGameButton.gameObject);
			startNewGame = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.newGameButton.gameObject);
			account = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.accountButton.gameObject);
			localHighScores = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.localHighscoreButton.gameObject);
			globalHighScores = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.globalHighscoreButton.gameObject);
			help = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.helpButton.gameObject);
			credits = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.creditsButton.gameObject);
			exit = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.exitButton.gameObject);
			mainManu = (MenuUserInput.touchedGameObject == menuController.mainResumeMenu.mainMenuButton.gameObject);
			
			// The audio button flips the setting, shows or hides the audioOff overlay and saves
			// the choice.
			if(MenuUserInput.touchedGameObject == menuController.mainResumeMenu.audioButton.gameObject)
			{
				if(audioOn)
				{
					menuController.mainResumeMenu.audioOff.gameObject.active = true;
					audioOn = false;
					PlayerData.SetAudioOff();
				}
				else
				{
					menuController.mainResumeMenu.audioOff.gameObject.active = false;
					audioOn = true;
					PlayerData.SetAudioOn();
				}
			}
		}
		
		// Combined with |= after the touch assignments, so a MENU release is kept even when a
		// touch in the same frame cleared the flags.
		if(inGame)
		{
			resumeGame |= CustomInput.GetButtonUp("MENU");
		}
		else
		{
			exit |= CustomInput.GetButtonUp("MENU");
		}
		
		// Only the first set flag in this chain switches state; starting a new game before the
		// first play is diverted to the first-play menu and its flag is cleared.
		if(startNewGame)
		{
			if(PlayerData.GetFirstPlay())
			{
				startNewGame = false;
				menuController.currentMenuState = menuController.firstPlayMenuState;
			}
		}
		else if(purchase)
		{
			menuController.purchaseMenuState.continuePlay = true;
			menuController.purchaseMenuState.inGame = inGame;
			menuController.currentMenuState = menuController.purchaseMenuState;
		}
		else if(account)
		{
			menuController.currentMenuState = menuController.accountMenuState;
		}
		else if(localHighScores)
		{
			menuController.currentMenuState = menuController.highscoresMenuState;
		}
		else if(globalHighScores)
		{
			menuController.currentMenuState = menuController.globalHighscoresMenuState;
		}
		else if(credits)
		{
			menuController.currentMenuState = menuController.creditsMenuState;
		}
		else if(help)
		{
			menuController.tutorialMenuState.fromTutorial = false;
			menuController.currentMenuState = menuController.tutorialMenuState;
		}
		else if(mainManu)
		{
			menuController.currentMenuState = menuController.coverMenuState;
		}
		
		// Mute is reapplied every frame, so an audio toggle above takes effect at once.
		AudioManager.instance.mute = !audioOn;
		MusicManager.instance.mute = !audioOn;
		
		if(!resumeGame && inGame)
		{
			resumeGame = CustomInput.GetButtonUp("MENU");
		}
	}
	
	private void SetMenuAndPosition()
	{
		// Everything is activated first and the buttons that do not apply are then hidden, so the
		// registration loop below can go by each button's active flag.
		menuController.mainResumeMenu.gameObject.SetActiveRecursively(true);
		
		if(audioOn)
		{
			menuController.mainResumeMenu.audioOff.gameObject.active = false;
		}
		else
		{
			menuController.mainResumeMenu.audioOff.gameObject.active = true;
		}
		
		if(!menuController.game.trialVersion || menuController.game.purchaseManager.fullGamePlayable)
		{
			menuController.mainResumeMenu.purchaseButton.gameObject.active = false;
		}
		if(inGame)
		{
			// In game, the help button is kept only in ARCADE mode.
			if(PuyoGame.instance.gameMode != PuyoGame.GameMode.ARCADE)
			{
				menuController.mainResumeMenu.helpButton.gameObject.active = false;
			}
			menuController.mainResumeMenu.exitButton.gameObject.active = false;
			
			menuController.mainResumeMenu.accountButton.gameObject.active = false;
			menuController.mainResumeMenu.localHighscoreButton.gameObject.active = false;
			menuController.mainResumeMenu.globalHighscoreButton.gameObject.active = false;
			menuController.mainResumeMenu.creditsButton.gameObject.active = false;
			
			// wightAudio is used over a game and blackAudio on the title screen.
			menuController.mainResumeMenu.audioButton.renderer.material.mainTexture = menuController.mainResumeMenu.wightAudio;
		}
		else
		{
			menuController.mainResumeMenu.resumeGameButton.gameObject.active = false;
			menuController.mainResumeMenu.mainMenuButton.gameObject.active = false;
			menuController.mainResumeMenu.audioButton.renderer.material.mainTexture = menuController.mainResumeMenu.blackAudio;
		}
		
		// Button spacing comes from the new-game collider height; with a height of 1.0, distance
		// starts at 0.75.
		float distance = menuController.mainResumeMenu.newGameButton.GetComponent<Collider>().bounds.size.y * 0.75f;
		Vector3 newLayout = Vector3.zero;
		
		if(inGame)
		{
			// In game the step grows by a quarter: a height of 1.0 gives a step of 0.9375 and a
			// top at 1.875, so with purchase and help shown the five buttons sit at 1.875, 0.9375,
			// 0, -0.9375 and -1.875.
			distance += distance / 4.0f;
			newLayout.y = distance * 2.0f;
			if(PuyoGame.instance.trialVersion && !PuyoGame.instance.purchaseManager.fullGamePlayable)
			{
				menuController.mainResumeMenu.purchaseButton.transform.localPosition = newLayout;
				newLayout.y -= distance;
			}
			menuController.mainResumeMenu.resumeGameButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			menuController.mainResumeMenu.newGameButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			if(PuyoGame.instance.gameMode == PuyoGame.GameMode.ARCADE)
			{
				menuController.mainResumeMenu.helpButton.transform.localPosition = newLayout;
				newLayout.y -= distance;
			}
			menuController.mainResumeMenu.mainMenuButton.transform.localPosition = newLayout;
		}
		else
		{
			// On the title screen the step grows by half: a height of 1.0 gives 1.125 and a top at
			// 2.8125, and the seven buttons step down to -3.9375.
			distance += distance / 2.0f;
			newLayout.y = distance * 2.0f + distance / 2.0f;
			if(PuyoGame.instance.trialVersion && !PuyoGame.instance.purchaseManager.fullGamePlayable)
			{
				// With the purchase button there are eight buttons, so the step shrinks to 0.84375
				// for a height of 1.0; purchase sits at 2.8125 and new game at 1.96875.
				distance *= 0.75f;
				menuController.mainResumeMenu.purchaseButton.transform.localPosition = newLayout;
				newLayout.y -= distance;
			}
			menuController.mainResumeMenu.newGameButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			menuController.mainResumeMenu.accountButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			menuController.mainResumeMenu.localHighscoreButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			menuController.mainResumeMenu.globalHighscoreButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			menuController.mainResumeMenu.helpButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			menuController.mainResumeMenu.creditsButton.transform.localPosition = newLayout;
			newLayout.y -= distance;
			menuController.mainResumeMenu.exitButton.transform.localPosition = newLayout;
		}
		
		ClearMenuObjects();
		List<MenuObject> newAdded = new List<MenuObject>();
		// All eleven candidates are listed in this order, and only the active ones are registered,
		// so hidden buttons are never added.
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.purchaseButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.resumeGameButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.newGameButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.mainMenuButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.accountButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.localHighscoreButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.globalHighscoreButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.helpButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.creditsButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.exitButton.gameObject));
		newAdded.Add(new MenuObject(menuController.mainResumeMenu.audioButton.gameObject));
		
		foreach(MenuObject current in newAdded)
		{
			if(current.reference.active)
			{
				AddMenuObject(current);
			}
		}
	}
}
