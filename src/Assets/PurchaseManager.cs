/*
 * Tracks whether the full game is unlocked and reacts to Android billing events. Init reads the
 * cached flag, subscribes to IABAndroidManager events and then initializes billing. When billing
 * is supported and the game is locked, transactions are restored, and their success events unlock
 * it. A purchase success for the full version leaves the purchase menu; a cancel or refund relocks
 * the game and may pause play.
 */
using UnityEngine;

public class PurchaseManager 
{
	protected bool mFullGamePlayable;
	public bool fullGamePlayable { 
		get {
			return mFullGamePlayable;
		}
		// Setting also persists the flag; Init writes the backing field directly, so loading does
		// not write it back.
		protected set {  
			mFullGamePlayable = value; 
			PlayerPrefs.SetInt("fullgame", value ? 1 : 0);
		}
	}
	
	protected PuyoGame game;
	protected MenuController menu;
	
	// -> Get public at: https://market.android.com/publish/Home
	const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	const string FULL_VERSION_ID = "full_version";
	// Free levels for demo version
	public const int FREE_LEVELS = 2;
	
	public bool billingSupported { get; protected set; }

	public void Init(PuyoGame game, MenuController menu)
	{
		this.game = game;
		this.menu = menu;
		
		billingSupported = false;
		
		mFullGamePlayable = PlayerPrefs.GetInt("fullgame", 0) == 1;
	    
	    IABAndroidManager.billingSupportedEvent += BillingSupportedEvent;
		IABAndroidManager.purchaseSucceededEvent += PurchaseSucceededEvent;
		// Cancel and refund are handled the same way.
		IABAndroidManager.purchaseCancelledEvent += PurchaseFailedEvent;
		IABAndroidManager.purchaseRefundedEvent += PurchaseFailedEvent;
		
        IABAndroid.init( PUBLIC_KEY );
	}
	
	protected void BillingSupportedEvent( bool billingSupported )
	{
		Debug.Log("BillingSupportedEvent: " + billingSupported);
		this.billingSupported = billingSupported;
		
		if (billingSupported && !mFullGamePlayable) {
			IABAndroid.restoreTransactions();
		}
	}
	
	protected void PurchaseSucceededEvent( string productID )
	{
		if (productID.Equals(FULL_VERSION_ID)) {
			fullGamePlayable = true;

			Debug.Log("Purchased");
			Debug.Log("menu.currentMenuState: " + menu.currentMenuState);
			
			// Only changes menus when the purchase screen is showing; mid-game it hides the menu
			// and resumes, otherwise it returns to the main menu.
			if (menu.currentMenuState == menu.purchaseMenuState) {
				game.AdjustLayout();
				
				Debug.Log("inGame: " + menu.mainMenuState.inGame);
				
				if (menu.mainMenuState.inGame) {
					menu.currentMenuState = null;
					
					menu.enabled = false;
					
					game.levelGraphics.Show();
					
					game.Resume();
				} else {
			        menu.currentMenuState = menu.mainMenuState;
				}
			}
		}
	}
	
	protected void PurchaseFailedEvent(string productID)
	{
		if (productID.Equals(FULL_VERSION_ID)) {
			game.AdjustLayout();
			
			fullGamePlayable = false;
			
			StopPlaying();
		}
	}
	
	protected void StopPlaying() 
	{
		// Going out from the game
		if (game.GetCurrentState() == game.statePlay 
			&& menu.currentMenuState != menu.purchaseMenuState
			&& game.GetLevel() > FREE_LEVELS) {
			
			game.Pause();
		
			menu.enabled = true;
			
			menu.purchaseMenuState.inGame = true;
			menu.purchaseMenuState.continuePlay = false;
			
	        menu.currentMenuState = menu.purchaseMenuState;
		} 
	}
	
	public void Purchase()
	{
		IABAndroid.purchaseProduct(FULL_VERSION_ID);
	}
}
