/*
 * Runs the tutorial picker. Enter lays out eight topic entries plus the back button. Update maps a
 * released touch on an entry to a PuyoGame.TutorialType and raises startTutorial, which
 * MenuController.Update reads right after this Update returns to start the tutorial game.
 * fromTutorial, which this class only reads, sends back to the cover screen and MENU into the
 * running game instead of to the main menu. Leave hides the screen and, when it is reached from a
 * tutorial during play, calls TutorialManager.SetReadyExit.
 */
using UnityEngine;

public class TutorialMenuState : MenuState {

	/// <summary>
	/// Reset in both Enter and Leave, so it stays true only from the chosen touch until
	/// MenuController acts on it.
	/// </summary>
	public bool startTutorial = false;
	public bool fromTutorial = false;

	public TutorialMenuState( MenuController menuController ) : base(menuController) {
		
	}
	
	public override void Enter() {
		startTutorial = false;

		SetMenuAndPosition();
		
		if( menuController.mainMenuState.inGame )
			menuController.menuFrame.active = true;

		// The shared back button is shown on entry and hidden again in Leave.
		menuController.backButton.SetActiveRecursively(true);

		TutorialManager.instance.HideTutorial();
		
		base.Enter();
	}
	
	public override void Leave() {
		base.Leave();
		
		menuController.tutorialMenu.gameObject.SetActiveRecursively(false);
		menuController.menuBackGround.active = false;
		menuController.menuFrame.active = false;

		startTutorial = false;

		menuController.backButton.SetActiveRecursively(false);

		if( fromTutorial && menuController.mainMenuState.inGame )
			TutorialManager.instance.SetReadyExit();
	}

	public override void Update() {
		base.Update();

		if( MenuUserInput.touchPhase == TouchPhase.Ended ){
			if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.detonator.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.DETONATOR;
			}
			else if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.twoColor.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.TWO_COLORS;
			}
			else if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.angryPiece.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.ANGRY_PIECES;
			}
			else if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.bomb.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.BOMB;
			}
			else if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.rocket.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.ROCKET;
			}
			else if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.diamond.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.DIAMOND;
			}
			else if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.unknown.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.UNKNOWN;
			}			
			else if( MenuUserInput.touchedGameObject == menuController.tutorialMenu.karma.gameObject ){
				startTutorial = true;
				
				PuyoGame.instance.tutorialType = PuyoGame.TutorialType.KARMA;
			}	
			else if( MenuUserInput.touchedGameObject == menuController.backButton ){
				// inGame is cleared before switching, so the next state's Enter, run by the
				// setter, sees false.
				menuController.mainMenuState.inGame = false;
				if( fromTutorial ){
					menuController.currentMenuState = menuController.coverMenuState;
				}else{
					menuController.currentMenuState = menuController.mainMenuState;
				}
			}
			
			// Any topic choice, but not the back button, calls PlayerData.SetFirstPlayOff.
			if(startTutorial){	
			   PlayerData.SetFirstPlayOff();
			}
		}


		// MENU from a tutorial sets resumeGame, so MenuController clears the state, which runs
		// Leave, and resumes play instead of opening the main menu.
		if( CustomInput.GetButtonUp("MENU") ){
			if(fromTutorial){
				menuController.mainMenuState.resumeGame = true;
			}else{
				menuController.currentMenuState = menuController.mainMenuState;
			}
		}
	}

	void SetMenuAndPosition(){
		menuController.tutorialMenu.gameObject.SetActiveRecursively(true);
		ClearMenuObjects();

		AddMenuObject(menuController.tutorialMenu.detonator.gameObject);
		AddMenuObject(menuController.tutorialMenu.twoColor.gameObject);
		AddMenuObject(menuController.tutorialMenu.angryPiece.gameObject);
		AddMenuObject(menuController.tutorialMenu.bomb.gameObject);
		AddMenuObject(menuController.tutorialMenu.rocket.gameObject);
		AddMenuObject(menuController.tutorialMenu.diamond.gameObject);
		AddMenuObject(menuController.tutorialMenu.unknown.gameObject);
		AddMenuObject(menuController.tutorialMenu.karma.gameObject);
		AddMenuObject(menuController.backButton, menuController.backButtonText.gameObject);

		// The spacing equals the bomb entry's collider height: 0.8 times it plus a quarter of
		// that. For example, a height of 40 becomes 32, then 40.
		float gap = menuController.tutorialMenu.bomb.GetComponent<Collider>().bounds.size.y*0.8f;
		Vector3 pos = Vector3.zero;

		gap += gap/4.0f;

		// Starting at 3.5 gaps and stepping down one gap per entry places the eight entries from
		// 3.5 to -3.5 gaps, centred on the menu's origin.
		pos.y += gap * 3.5f;
		menuController.tutorialMenu.detonator.transform.localPosition = pos;
		
		pos.y -= gap;

		menuController.tutorialMenu.twoColor.transform.localPosition = pos;	

		pos.y -= gap;

		menuController.tutorialMenu.angryPiece.transform.localPosition = pos;

		pos.y -= gap;

		menuController.tutorialMenu.bomb.transform.localPosition = pos;

		pos.y -= gap;

		menuController.tutorialMenu.rocket.transform.localPosition = pos;
		
		pos.y -= gap;
		
		menuController.tutorialMenu.diamond.transform.localPosition = pos;
		
		pos.y -= gap;

		menuController.tutorialMenu.unknown.transform.localPosition = pos;	

		pos.y -= gap;

		menuController.tutorialMenu.karma.transform.localPosition = pos;

	}

}
