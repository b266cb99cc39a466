/*
 * Runs the purchase screen. Enter builds the menu from the billing support that PurchaseManager
 * reports, Update starts a purchase or returns, and Leave hides the screen and the frame. Where it
 * returns depends on inGame and continuePlay, which Enter does not reset.
 */
using UnityEngine;

public class PurchaseMenuState : MenuState {

	protected PurchaseManager purchaseManager;
	public bool inGame = false;
	public bool continuePlay;
	protected bool toMainMenu = false;
	protected bool shareOnFb;

	public PurchaseMenuState( MenuController menuController ) : base(menuController) {

	}

	public override void Enter() {
		toMainMenu = false;
		shareOnFb = false;

		
		purchaseManager = PuyoGame.instance.purchaseManager;
		
		SetMenu();
		
		if( inGame )
			menuController.menuFrame.active = true;

		base.Enter();
	}
	

	public override void Leave() {
		base.Leave();

		menuController.purchaseMenu.gameObject.SetActiveRecursively(false);
		menuController.menuFrame.active = false;
	}
	

	public override void Update() {
		base.Update();

		// The MENU release is OR-ed in, so a return request persists until the next Enter resets
		// it.
		toMainMenu |= CustomInput.GetButtonUp("MENU");

		if( MenuUserInput.touchPhase == TouchPhase.Ended ){
			if( MenuUserInput.touchedGameObject == menuController.purchaseMenu.backButton ){
				toMainMenu = true;
			}
			else if( MenuUserInput.touchedGameObject == menuController.purchaseMenu.purchaseButton ){
				purchaseManager.Purchase();
			}
		}
		
		if( toMainMenu ) {
			// In game with continuePlay, the main menu keeps inGame true; in game without it, play
			// ends at the cover; otherwise it goes back to the main menu.
			menuController.mainMenuState.inGame = false;

			if( inGame ){
				if( continuePlay ){			
					menuController.mainMenuState.inGame = inGame;
					menuController.currentMenuState = menuController.mainMenuState;
				}
				else
					menuController.currentMenuState = menuController.coverMenuState;
			}
			else
				menuController.currentMenuState = menuController.mainMenuState;
		}
	}

	void SetMenu(){
		menuController.purchaseMenu.gameObject.SetActiveRecursively(true);
		ClearMenuObjects();
		
		// The whole tree is activated first, then either the purchase button or the unavailable
		// text is switched off, so only one of them shows.
		if( purchaseManager.billingSupported == false ){
			menuController.purchaseMenu.purchaseButton.SetActiveRecursively(false);
		}
		else{
			menuController.purchaseMenu.purchaseUnavailableText.gameObject.active = false;
			AddMenuObject(menuController.purchaseMenu.purchaseButton, menuController.purchaseMenu.purchaseButtonText.gameObject);
		}
		
		AddMenuObject(menuController.purchaseMenu.backButton, menuController.purchaseMenu.backButtonText.gameObject);
	}
}
