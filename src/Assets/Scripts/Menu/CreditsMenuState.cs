/*
 * Credits screen: Enter activates the credits panel, registers the back button and the two link
 * texts, and shows the frame only when the menu was opened from a game. Update opens an external
 * page for a touched link and returns to the main menu on the MENU button or a touch on the back
 * button.
 */
using UnityEngine;

public class CreditsMenuState : MenuState
{
	protected bool back = false;
	
	public CreditsMenuState(MenuController menuController) : base(menuController)
	{
	}
	
	public override void Enter()
	{
		back = false;
		SetMenu();
		
		if(menuController.mainMenuState.inGame)
			menuController.menuFrame.active = true;
		
		base.Enter();
	}
	
	public override void Leave()
	{
		base.Leave();
		
		menuController.creditsMenu.gameObject.SetActiveRecursively(false);
		menuController.menuFrame.active = false;
		menuController.backButton.SetActiveRecursively(false);
	}
	
	public override void Update()
	{
		base.Update();
		
		// Accumulated with |=, so a MENU release stays recorded until Enter clears the flag.
		back |= CustomInput.GetButtonUp("MENU");
		if(MenuUserInput.touchPhase == TouchPhase.Ended)
		{
			if(MenuUserInput.touchedGameObject == menuController.creditsMenu.elterexLink.gameObject)
			{
				Application.OpenURL("http://www.elterex.example/");
			}
			if(MenuUserInput.touchedGameObject == menuController.creditsMenu.mafLink.gameObject)
			{
				Application.OpenURL("http://www.norneto.example/");
			}
			
			if(MenuUserInput.touchedGameObject == menuController.backButton)
			{
				back = true;
			}
		}
		
		
		if(back)
		{
			menuController.currentMenuState = menuController.mainMenuState;
		}
	}
	
	protected void SetMenu()
	{
		menuController.creditsMenu.gameObject.SetActiveRecursively(true);
		
		ClearMenuObjects();
		AddMenuObject(menuController.backButton, menuController.backButtonText.gameObject);
		AddMenuObject(menuController.creditsMenu.elterexLink.gameObject);
		AddMenuObject(menuController.creditsMenu.mafLink.gameObject);
		
		menuController.backButton.SetActiveRecursively(true);
	}
}
