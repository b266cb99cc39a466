/*
 * Asks a first-time player whether to see the tutorial. Yes switches to the tutorial state; skip
 * only sets mainMenuState.startNewGame and leaves the current state unchanged. The frame is shown
 * on entry only when in game, but Leave always hides it.
 */
using UnityEngine;

public class FirstPlayMenuState : MenuState
{
	public FirstPlayMenuState(MenuController menuController) : base(menuController)
	{
	}
	
	public override void Enter()
	{
		if(menuController.mainMenuState.inGame)
			menuController.menuFrame.active = true;
		SetMenu();
		
		base.Enter();
	}

	public override void Update()
	{
		base.Update();
		
		if(MenuUserInput.touchPhase == TouchPhase.Ended)
		{
			if(MenuUserInput.touchedGameObject == menuController.firstPlayMenu.yesButton)
			{
				menuController.currentMenuState = menuController.tutorialMenuState;
			}
			else if(MenuUserInput.touchedGameObject == menuController.firstPlayMenu.skipButton)
			{
				menuController.mainMenuState.startNewGame = true;
			}
		}
	}
	
	public override void Leave()
	{
		base.Leave();
		
		menuController.menuFrame.active = false;
		menuController.firstPlayMenu.gameObject.SetActiveRecursively(false);
	}
	
	private void SetMenu()
	{
		menuController.firstPlayMenu.gameObject.SetActiveRecursively(true);
		
		ClearMenuObjects();
		// Touches are compared with the button objects, while each button's text object is passed
		// along with it for registration.
		AddMenuObject(menuController.firstPlayMenu.yesButton, menuController.firstPlayMenu.yesButtonText.gameObject);
		AddMenuObject(menuController.firstPlayMenu.skipButton, menuController.firstPlayMenu.skipButtonText.gameObject);
	}
}
