/*
 * Runs the new-record screen. Enter lists the characters the game font can draw, and OnGUI draws a
 * name field and strips any other character. Pressing OK saves the name, score and level, then
 * switches to the highscores state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class RecordMenuState : MenuState {
	protected bool toMainMenu = false; 
	protected bool shareOnFb;
	protected string name;
	protected Rect nameRect;
	protected List<char> validChars;
	
	protected Vector2 size;

	public RecordMenuState( MenuController menuController ) : base(menuController) {
		
	}
	
	public override void Enter() {
		toMainMenu = false;
		shareOnFb = false;

		SetMenu();
		
		menuController.menuFrame.active = true;
		menuController.game.gameOverIcon.active = false;
		
		base.Enter();

		CCFont font = menuController.game.fontBundle.font;
		validChars = new List<char>();
		// Glyph ids from both character tables become the allowed characters.
		foreach( CCFont.Char c in font.asciiChars ){
			validChars.Add( (char)c.id );
		}
		foreach( CCFont.Char c in font.otherChars ){
			validChars.Add( (char)c.id );		
		}
	}
	
	public override void Leave() {
		base.Leave();
		
		menuController.recordMenu.gameObject.SetActiveRecursively(false);
		menuController.menuFrame.active = false;
	}

	public override void OnGUI() {
		// The name is set only when null, so a name typed earlier is kept for later records.
		if( name == null )
			name = LanguageManager.Instance["player"];

		GUI.skin.textField.alignment = TextAnchor.MiddleCenter;

		Bounds b = menuController.game.background.renderer.bounds;
		Vector3 max = Camera.mainCamera.WorldToScreenPoint(b.max);
		Vector3 min = Camera.mainCamera.WorldToScreenPoint(b.min);
		Vector2 backgroundSize = max-min; 
		// Layout uses a 420 by 630 reference space (640 by 960 times 0.65625), scaled to the
		// background's screen size. For example, a background 840 pixels wide gives scale.x 2, and
		// the 336-unit field is centred horizontally at y 315.
		Vector2 referenceSize = new Vector2(640.0f, 960.0f);
		referenceSize *= 0.65625f;
		Vector2 TFSize = new Vector2(referenceSize.x*0.8f, referenceSize.y*0.085f);
		Vector3 scale = new Vector3(backgroundSize.x/referenceSize.x, backgroundSize.y/referenceSize.y, 1.0f);

		// TRS applies the translation after scaling, so the banner height shifts the GUI by
		// unscaled screen pixels.
		GUI.matrix = Matrix4x4.TRS(Vector3.up*menuController.game.GetBannerHeight(), Quaternion.identity, scale);

		Vector2 size = new Vector2( Screen.width/scale.x, Screen.height/scale.y );

		nameRect = new Rect(0.5f*(size.x-TFSize.x), 0.5f*(referenceSize.y), TFSize.x, TFSize.y );
		name = GUI.TextField(nameRect, name, 9);

		char[] chars = name.ToCharArray();	
		
		StringBuilder sb = new StringBuilder();
		foreach( char c in chars ){
            if( validChars.Contains(c) )
                sb.Append(c);
		}
		
		name = sb.ToString();
	}
	
	public override void Update() {
		base.Update();

		if( MenuUserInput.touchPhase == TouchPhase.Ended ){
			// This is assigned, not OR-ed, so a release on anything other than OK clears the
			// request.
			toMainMenu = MenuUserInput.touchedGameObject == menuController.recordMenu.okButton;
		}
		
		if( toMainMenu ) {
			menuController.mainMenuState.inGame = false;
            PlayerData.SaveScoreRecord(name, menuController.game.GetScore(), menuController.game.GetLevel());
			menuController.currentMenuState = menuController.highscoresMenuState;
		}
	}

	void SetMenu(){
		menuController.recordMenu.gameObject.SetActiveRecursively(true);
		ClearMenuObjects();		
		AddMenuObject(menuController.recordMenu.okButton, menuController.recordMenu.okButtonText.gameObject);
	}
}
