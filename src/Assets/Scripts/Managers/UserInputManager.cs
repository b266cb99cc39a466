/*
 * Turns the first touch and the MENU-style custom buttons into at most one move per frame for the
 * falling pair, and sets a rotate flag on the side. It also shows or hides the game's five
 * on-screen buttons together.
 */
using UnityEngine;

public enum UserInput
{
	NONE,
	LEFT,
	RIGHT,
	DOWN
}

public class UserInputManager
{
	public static bool rotateButtonJP = false;

	protected static float bannerHeight = 0;

	public static void Initialize(float bannerHeight)
	{
		UserInputManager.bannerHeight = bannerHeight;
	}

	public static UserInput UpdateInput()
	{
		PuyoGame game = PuyoGame.instance;

		GameObject touched = null;
		bool began = false;
		if(Input.touchCount > 0)
		{
			Touch t = Input.GetTouch(0);
			began = t.phase == TouchPhase.Began;

			RaycastHit hit;
			// The touch is cast through the GUI camera, and the object hit is compared with the
			// game's buttons.
			if(Physics.Raycast(game.guiCamera.ScreenPointToRay(t.position), out hit))
				touched = hit.transform.gameObject;
		}

		// Set again on every call, so it is true only in the frame the press starts.
		rotateButtonJP = CustomInput.GetButtonDown("BUTTON") || CustomInput.GetButtonDown("UP") || (began && touched == game.changeButton);

		// Left wins over right, and right over down. Left, right and rotate act only as a press
		// starts, but down acts while DOWN is held or while the down button is touched in any
		// phase.
		if(CustomInput.GetButtonDown("LEFT") || (began && touched == game.leftButton))
			return UserInput.LEFT;
		if(CustomInput.GetButtonDown("RIGHT") || (began && touched == game.rightButton))
			return UserInput.RIGHT;
		if(CustomInput.GetButton("DOWN") || touched == game.downButton)
			return UserInput.DOWN;

		return UserInput.NONE;
	}

	public static void ShowButton()
	{
		SetButtonsActive(true);
	}

	public static void HideButton()
	{
		SetButtonsActive(false);
	}

	protected static void SetButtonsActive(bool active)
	{
		PuyoGame game = PuyoGame.instance;

		game.leftButton.SetActiveRecursively(active);
		game.rightButton.SetActiveRecursively(active);
		game.downButton.SetActiveRecursively(active);
		game.pauseButton.SetActiveRecursively(active);
		game.changeButton.SetActiveRecursively(active);
	}
}
