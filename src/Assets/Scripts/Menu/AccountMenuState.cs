/*
 * Menu state where the player views and edits the online username. On entry it shows the account
 * menu and fetches the name, then draws a text field once the name arrives. OK sends the name and
 * returns to the main menu, while MENU goes back without saving. A request error while this state
 * is current leads to the error state.
 */
using UnityEngine;

public class AccountMenuState : MenuState
{
	protected string username = null;
	protected bool save = false;
	protected bool back = false;
	
	public AccountMenuState(MenuController menuController) : base(menuController)
	{
	}
	
	public override void Enter()
	{
		username = null;
		save = false;
		back = false;
		SetMenu();
		
		menuController.StartCoroutine(AccountManager.instance.GetUsername(newUsername =>
		{
			username = newUsername;
		}, handleError));
		
		base.Enter();
	}
	
	public override void Leave()
	{
		base.Leave();
		
		menuController.accountMenu.gameObject.SetActiveRecursively(false);
	}
	
	public override void OnGUI()
	{
		// No field is drawn until the fetch answers, and Update ignores OK until then too.
		if(username == null)
			return;
		
		GUI.skin.textField.alignment = TextAnchor.MiddleCenter;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		
		// An identity matrix, so any GUI scaling set earlier does not apply; the rectangle is in
		// screen fractions, and names are cut at 9 characters.
		username = GUI.TextField(new Rect(0.1f * Screen.width, 0.45f * Screen.height, 0.8f * Screen.width, 0.08f * Screen.height), username, 9);
	}
	
	public override void Update()
	{
		base.Update();
		
		// It accumulates with |= and is reset only in Enter.
		back |= CustomInput.GetButtonUp("MENU");
		if(MenuUserInput.touchPhase == TouchPhase.Ended && MenuUserInput.touchedGameObject == menuController.accountMenu.okButton && username != null)
		{
			save = true;
		}
		
		if(save)
		{
			save = false;
			menuController.StartCoroutine(AccountManager.instance.SetUsername(username, () =>
			{
				// The answer may come after the player has left this state, so it only switches
				// while this state is still current.
				if(menuController.currentMenuState == this)
					menuController.currentMenuState = menuController.mainMenuState;
			}, handleError));
		}
		else if(back)
		{
			menuController.currentMenuState = menuController.mainMenuState;
		}
	}
	
	private void SetMenu()
	{
		menuController.accountMenu.gameObject.SetActiveRecursively(true);
		
		ClearMenuObjects();
		AddMenuObject(menuController.accountMenu.okButton, menuController.accountMenu.okButtonText.gameObject);
	}
	
	private void handleError(string errorMessage)
	{
		// The same guard applies here: an error arriving after the player has left changes
		// nothing.
		if(menuController.currentMenuState == this)
		{
			menuController.errorState.message = LanguageManager.Instance["connection_error"];
			menuController.errorState.backMenuState = menuController.mainMenuState;
			menuController.currentMenuState = menuController.errorState;
		}
	}
}
