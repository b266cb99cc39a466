/*
 * Shows an error message with a single OK button; callers set message and backMenuState before
 * switching here. Touching OK goes to backMenuState, or to the main menu when it is null, and in
 * both cases clears mainMenuState.inGame.
 */
using UnityEngine;

public class ErrorMenuState : MenuState
{
	public string message = null;
	public MenuState backMenuState = null;
	protected bool toMainMenu = false;
	
	public ErrorMenuState(MenuController menuController) : base(menuController)
	{
	}
	
	public override void Enter()
	{
		toMainMenu = false;
		SetMenu();
		menuController.game.gameOverIcon.active = false;
		
		base.Enter();
	}
	
	public override void Leave()
	{
		base.Leave();
		
		menuController.errorMenu.gameObject.SetActiveRecursively(false);
	}
	
	public override void Update()
	{
		base.Update();
		
		if(MenuUserInput.touchPhase == TouchPhase.Ended)
		{
			// Assigned rather than accumulated, so a released touch anywhere other than OK resets
			// the flag to false.
			toMainMenu = MenuUserInput.touchedGameObject == menuController.errorMenu.okButton.gameObject;
		}
		
		if(toMainMenu)
		{
			menuController.mainMenuState.inGame = false;
			if(backMenuState != null)
			{
				menuController.currentMenuState = backMenuState;
			}
			else
			{
				menuController.currentMenuState = menuController.mainMenuState;
			}
		}
	}
	
	private void SetMenu()
	{
		menuController.errorMenu.gameObject.SetActiveRecursively(true);
		
		menuController.errorMenu.message.Text = message;
		
		ClearMenuObjects();
		AddMenuObject(menuController.errorMenu.okButton, menuController.errorMenu.okButtonText.gameObject);
	}
}
