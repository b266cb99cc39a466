/*
 * Runs the menus as a state machine. The constructor builds one state per screen, each holding
 * this controller, and currentMenuState switches between them by calling Leave on the old state
 * and Enter on the new one. Each frame OnGUI applies the shared font, and Update polls
 * MenuUserInput and runs the active state. Update then reads flags left on mainMenuState and
 * tutorialMenuState to hand control to PuyoGame. While the game runs the component is disabled, so
 * Unity calls neither Update nor OnGUI here.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	public GameObject menuBackGround;
	public GameObject menuFrame;
	public GameObject handle;

	[HideInInspector]
	public Font menuFont;

	public CoverMenu coverMenu;

	public MainResumeMenu mainResumeMenu;
	public ConnectingMenu connectingMenu;
	public AccountMenu accountMenu;
	public CreditsMenu creditsMenu;
	public HighscoreMenu highscoreMenu;
	public HighscoreMenu globalHighscoreMenu;
	public RecordMenu recordMenu;
	public PurchaseMenu purchaseMenu;
	public ErrorMenu errorMenu;
	public TutorialMenu tutorialMenu;
	public FirstPlayMenu firstPlayMenu;
	

	public CCTextModifier gradientTextModifier;

	public Separe tendina;
	public GameObject backButton;
	public CCText backButtonText;

	// Menu States:

	protected MenuState m_currentMenuState = null;
	public MainMenuState mainMenuState { get; protected set; }
	public CoverMenuState coverMenuState { get; protected set; }
	public CreditsMenuState creditsMenuState { get; protected set; }
	public HighscoresMenuState highscoresMenuState { get; protected set; }
	public AccountMenuState accountMenuState { get; protected set; }
	public GlobalHighscoresMenuState globalHighscoresMenuState { get; protected set; }
	public RecordMenuState recordMenuState { get; protected set; }
	public PurchaseMenuState purchaseMenuState { get; protected set; }
	public ErrorMenuState errorState {get;protected set;}
	public TutorialMenuState tutorialMenuState {get;protected set; }
	public FirstPlayMenuState firstPlayMenuState {get;protected set; }

	/// <summary>
	/// Assigning null leaves the current state without entering another; the game-start branches in
	/// Update rely on this before disabling the controller.
	/// </summary>
	public MenuState currentMenuState { 
		get{ 
			return m_currentMenuState;
		}
		set{ 
			if( currentMenuState != null )
				currentMenuState.Leave();
			
			m_currentMenuState = value;
			
			if( currentMenuState != null )
				currentMenuState.Enter();
		}
	}

	[HideInInspector]
	public bool inputReady = false;
	[HideInInspector]
	public bool buttonPressed = false;
	[HideInInspector]
	public bool buttonJustPressed = false;
	public Texture shareButton;

	public MenuController(){
		mainMenuState = new MainMenuState(this);
		coverMenuState = new CoverMenuState(this);
		creditsMenuState = new CreditsMenuState(this);
		highscoresMenuState = new HighscoresMenuState(this);
		globalHighscoresMenuState = new GlobalHighscoresMenuState(this);
		accountMenuState = new AccountMenuState(this);
		recordMenuState = new RecordMenuState(this);
		purchaseMenuState = new PurchaseMenuState(this);
		errorState = new ErrorMenuState(this);
		tutorialMenuState = new TutorialMenuState(this);
		firstPlayMenuState = new FirstPlayMenuState(this);
	}

	public PuyoGame game;

	void Start(){
		currentMenuState = coverMenuState;
		game = GetComponent<PuyoGame>();
	}
	
	void OnGUI(){
		// A font size of 0 makes each style use the font's own size; sizes and font are reapplied
		// on every GUI call before the active state draws.
		GUI.skin.label.fontSize = 0;
		GUI.skin.button.fontSize = 0;
		GUI.skin.box.fontSize = 0;

		GUI.skin.label.font = menuFont;
		GUI.skin.button.font = menuFont;
		GUI.skin.box.font = menuFont;
		GUI.skin.textField.font = menuFont;

		if( currentMenuState != null )
			currentMenuState.OnGUI();
	}
	
	public void Update(){
		if( currentMenuState != null ){
			if( inputReady )
				MenuUserInput.UpdateInput();

			currentMenuState.Update();
			
			// These are checked in priority order, so at most one branch acts per frame. The
			// resume and new-game flags are cleared after use so they do not fire again once the
			// controller is re-enabled.
			if( mainMenuState.resumeGame ){
				// Setting the state to null runs Leave on the active state before the controller
				// is disabled.
				currentMenuState = null;
				enabled = false;
				game.Resume();
				mainMenuState.resumeGame = false;
				game.levelGraphics.gameObject.active = true;
			}
			else if( mainMenuState.startNewGame ){
				game.NewGame();
				//	Set Normal Game:
				enabled = false;
				game.Resume();
				currentMenuState = null;
				mainMenuState.startNewGame = false;
				menuBackGround.active = false;
				coverMenu.title.active = false;
				coverMenu.copyright.gameObject.active = false;
				game.levelGraphics.gameObject.active = true;
				game.levelGraphics.Hide();
			}
			else if( mainMenuState.exit ){
				Application.Quit();
			}
			else if( tutorialMenuState.startTutorial ){
				game.NewGameTutorial();
				//	Set Normal Game:
				enabled = false;
				game.Resume();
			}
		}
	}
}
