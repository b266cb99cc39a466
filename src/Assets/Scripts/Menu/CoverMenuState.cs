/*
 * Runs the title cover screen: Enter restores the saved audio preference, shows the cover objects,
 * restarts menu music and clears leftover game pieces, and Update pulses the tap-screen text while
 * it waits for input. Input is accepted only once menuController.inputReady is true, which Update
 * sets after half a second. The first released touch or key after that switches to the main menu
 * as not in game.
 */
using UnityEngine;

public class CoverMenuState : MenuState
{
	/// <summary>
	/// Lerp rate per second for the pulsing alpha; at 60 fps, t is about 0.133, so each frame
	/// covers about 13% of the remaining gap.
	/// </summary>
	protected const float speed = 8.0f;
	
	protected bool toMainMenu = false;
	protected float alpha = 0.0f;
	protected float desiredAlpha = 0.0f;
	protected float inputTimer = 0.0f;
	
	public CoverMenuState(MenuController menuController) : base(menuController)
	{
	}
	
	public override void Enter()
	{
		toMainMenu = false;
		alpha = 0.0f;
		desiredAlpha = 1.0f;
		
		bool soundOn = PlayerData.GetAudioPref();
		menuController.mainMenuState.audioOn = soundOn;
		AudioManager.instance.mute =!soundOn;
		MusicManager.instance.mute = !soundOn;
		
		menuController.tendina.gameObject.SetActiveRecursively(true);
		menuController.coverMenu.title.active = true;
		menuController.coverMenu.tapScreen.gameObject.active = true;
		menuController.coverMenu.copyright.gameObject.active = true;
		menuController.menuBackGround.active = true;
		
		MusicManager.instance.Stop();
		MusicManager.instance.PlayMusicMenu();
		
		inputTimer = 0.0f;
		PuyoGame.instance.HideGameOverIcon();
		PuyoGame.instance.karmaBar.currentSize = 0;
		PuyoGame.instance.DestroyPieces();
		menuController.game.levelGraphics.gameObject.active = false;
		menuController.tendina.opened = false;
	}
	
	public override void Leave()
	{
		base.Leave();
		
		menuController.menuBackGround.active = false;
		menuController.coverMenu.title.active = false;
		menuController.coverMenu.tapScreen.gameObject.active = false;
		menuController.coverMenu.copyright.gameObject.active = false;
		menuController.tendina.opened = true;
	}
	
	public override void Update()
	{
		// Reverses the fade target near each end, so alpha ping-pongs between about 0 and 1;
		// starting from 0, the gap shrinks by a factor of about 0.867 per frame and passes 0.99
		// after roughly 32 frames at 60 fps.
		if(alpha > 0.99f)
		{
			desiredAlpha = 0.0f;
		}
		else if(alpha < 0.01f)
		{
			desiredAlpha = 1.0f;
		}
		alpha = Mathf.Lerp(alpha, desiredAlpha, Time.deltaTime * speed);
		menuController.coverMenu.tapScreen.renderer.material.SetFloat("_Alpha", alpha);
		
		inputTimer += Time.deltaTime;
		if(inputTimer > 0.5f) menuController.inputReady = true;
		
		if(menuController.inputReady)
		{
			toMainMenu = (MenuUserInput.touchPhase == TouchPhase.Ended) || CustomInput.IsAnyKeyUp();
			if(toMainMenu)
			{
				// Marks the shared touch as consumed so the main menu's first Update does not
				// treat the same release as a button press.
				MenuUserInput.touchPhase = TouchPhase.Canceled;
				menuController.mainMenuState.inGame = false;
				menuController.currentMenuState = menuController.mainMenuState;
			}
		}
	}
}
