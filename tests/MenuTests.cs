// The menus, run from the host as a player would.
using System;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartShowsTheLogosThenTheCoverAndAKeyOpensTheMainMenu()
	{
		// Driver.Start is called here without ToMainMenu, so the prefs file has to be set
		// directly.
		Environment.SetEnvironmentVariable("JELLY_PREFS", Play.TempFile());
		Driver.Start("MenuScene");
		Play.Run("frames 10");
		// The anchors allow no other line: after 10 frames the screen holds only the scene header
		// and the first logo.
		Assert.Matches("^scene MenuScene  frame [0-9]+\nshow logo1$", Driver.Screen());
		Play.Run("frames 30");
		Assert.EndsWith("\nshow logo2", Driver.Screen());
		Play.Run("frames 50");
		string screen = Driver.Screen();
		// After 90 frames in all, the logos are gone and the cover menu is showing.
		Assert.Contains("menu CoverMenuState", screen);
		Assert.Contains("text tapScreen: Tap the screen", screen);
		Play.Run("press BUTTON");
		Assert.Contains("text newGameButton: New game", Driver.Screen());
	}

	[Fact]
	public void MainMenuByKeysAndTouchReachesEveryScreen()
	{
		Play.ToMainMenu();
		// Each press is followed by frames so that every key is read as a separate move.
		Play.Run("press DOWN", "frames 6", "press DOWN", "frames 6");
		Assert.True(Play.menu.handle.active);
		Play.Run("press BUTTON", "frames 2");	// the second item: new game
		Assert.Contains("menu FirstPlayMenuState", Driver.Screen());

		Play.ToMainMenu();
		// With fresh prefs the local list has placeholder rows, shown as "-".
		Play.Run("tap localHighscoreButton");
		Assert.Contains("text highscoreMenu.playerName0: -", Driver.Screen());
		// The two link taps are recorded in PlayerLoop.openedUrls in tap order.
		Play.Run("tap backButton", "tap creditsButton", "tap elterexLink", "tap mafLink");
		Assert.Equal(new[] { "http://www.elterex.example/", "http://www.norneto.example/" }, PlayerLoop.openedUrls);
		// MENU leaves the credits so that the help button can be tapped.
		Play.Run("press MENU", "tap helpButton");
		Assert.Contains("text tutorialMenu.karma: Karma", Driver.Screen());
		Play.Run("tap backButton", "tap exitButton");
		// The exit button's effect is seen through PlayerLoop.quitRequested.
		Assert.True(PlayerLoop.quitRequested);
	}

	[Fact]
	public void SoundChoiceSurvivesARestart()
	{
		// Both runs share this prefs file, so the mute choice from the first run is read back by
		// the second.
		string prefs = Play.TempFile();
		Play.ToMainMenu(prefs);
		Play.Run("tap audioButton");
		Assert.True(Play.menu.mainResumeMenu.audioOff.active);
		// One tap shows the audioOff icon and mutes the music.
		Assert.True(MusicManager.instance.mute);

		Play.ToMainMenu(prefs);
		Assert.True(Play.menu.mainResumeMenu.audioOff.active);
		Play.Run("tap audioButton");
		// The second tap turns sound back on, checked here through AudioManager.
		Assert.False(AudioManager.instance.mute);
	}

	[Fact]
	public void FirstNewGameOffersTheTutorialUntilOneIsStarted()
	{
		// The first-play flag lives in these prefs and is carried through all three runs.
		string prefs = Play.TempFile();
		Play.ToMainMenu(prefs);
		// Skipping starts an arcade game but does not clear the offer, which is why the second run
		// still gets the yes button.
		Play.Run("tap newGameButton", "tap skipButton", "frames 2");
		Assert.Equal(PuyoGame.GameMode.ARCADE, Play.game.gameMode);
		Assert.Contains("state PuyoStateReady", Driver.Screen());

		Play.ToMainMenu(prefs);
		// Saying yes and picking a tutorial starts TUTORIAL mode and clears the offer, so the
		// third run goes straight to the ready state.
		Play.Run("tap newGameButton", "tap yesButton", "tap tutorialMenu.bomb", "frames 2");
		Assert.Equal(PuyoGame.GameMode.TUTORIAL, Play.game.gameMode);

		Play.ToMainMenu(prefs);
		Play.Run("tap newGameButton", "frames 2");
		Assert.Contains("state PuyoStateReady", Driver.Screen());
	}

	[Fact]
	public void PauseByMenuOrTheTopLeftCornerAndResume()
	{
		Play.NewGame();
		Play.Run("press MENU");
		string screen = Driver.Screen();
		Assert.Contains("menu MainMenuState", screen);
		Assert.Contains("paused=True", screen);
		// The pause menu has these four buttons but no exit button.
		foreach(string button in new[] { "resumeGameButton", "newGameButton", "helpButton", "mainMenuButton" })
			Assert.Contains("text " + button, screen);
		Assert.DoesNotContain("text exitButton", screen);
		Play.Run("tap resumeGameButton");
		Assert.Contains("menu none", Driver.Screen());

		// A touch at 10, 470 pauses the game. MENU then resumes it and puts play back in
		// PuyoStatePlay.
		Play.Run("touch 10 470", "frames 1");
		Assert.True(Play.game.paused);
		Play.Run("press MENU", "frames 1");
		Assert.False(Play.game.paused);
		Assert.Contains("state PuyoStatePlay", Driver.Screen());
	}

	// The falling pair lands on a full column: the next pair enters with pieces in the top rows.
	static void FillColumnToTheTop()
	{
		// The loop fills rows 2 to 16 of column 2, the pair's entry column, with 15 pieces. Even
		// rows are red and odd rows green, so no two pieces on top of each other share a colour.
		for(int y = 2; y < 17; y++)
			Play.Place(Piece.PieceType.NORMAL, y % 2 == 0 ? Piece.ColorPiece.RED : Piece.ColorPiece.GREEN, 2, y);
		// The angry pair explodes nothing and stays in the entry rows, which ends the game.
		Play.Drop(Piece.PieceType.ANGRY, Piece.ColorPiece.RED, Piece.PieceType.ANGRY, Piece.ColorPiece.RED);
		Assert.Equal(Play.game.stateGameOver, Play.game.GetCurrentState());
	}

	[Fact]
	public void GameOverWithARecordSavesTheTypedNameAcrossARestart()
	{
		string prefs = Play.TempFile();
		Play.NewGame(prefs);
		FillColumnToTheTop();
		Assert.Contains("show gameOverIcon", Driver.Screen());
		// The score beats every slot of the fresh prefs, so DOWN opens the record menu.
		Play.Run("press DOWN", "frames 2");
		Assert.Contains("menu RecordMenuState", Driver.Screen());
		Play.Run("type Zoë_Ann", "tap recordMenu.okButton");
		// The name was typed as "Zoë_Ann" and is stored as "Zo_Ann": the ë is dropped and the
		// underscore is kept.
		Assert.Contains("text highscoreMenu.playerName0: Zo_Ann", Driver.Screen());

		Play.ToMainMenu(prefs);
		Play.Run("tap localHighscoreButton");
		Assert.Contains("text highscoreMenu.playerName0: Zo_Ann", Driver.Screen());
		// The game never left its first level. PlayTests shows that a GetLevel of 1 is displayed
		// as Level 2, so this level counts from 1.
		Assert.Contains("text highscoreMenu.playerLevel0: 1", Driver.Screen());
	}

	[Fact]
	public void GameOverWithoutARecordReturnsToTheCover()
	{
		Play.NewGame();
		// All RECORD_COUNT slots hold 1000, which leaves no place for this game's score.
		for(int i = 0; i < PlayerData.RECORD_COUNT; i++)
			PlayerData.SaveScoreRecord("Best", 1000, 5);
		FillColumnToTheTop();
		Input.SetTouch(new Vector2(160, 240), TouchPhase.Stationary);	// a finger still on the screen from play
		Play.Run("frames 2");
		// The held finger opens no menu. The board only goes to the cover after ClearTouch and a
		// press.
		Assert.Contains("menu none", Driver.Screen());
		Input.ClearTouch();
		Play.Run("press BUTTON");
		Assert.Contains("menu CoverMenuState", Driver.Screen());
	}

	[Fact]
	public void TrialOffersThePurchaseWhichTheStoreLeavesUnpaid()
	{
		Play.ToMainMenu();
		Play.Run("tap purchaseButton");
		Assert.Contains("text trialVersion: Trial version", Driver.Screen());
		Play.Run("tap purchaseMenu.purchaseButton");
		// The store never confirms the purchase, so the full game stays locked and the purchase
		// menu stays open.
		Assert.False(Play.game.purchaseManager.fullGamePlayable);
		Assert.Contains("menu PurchaseMenuState", Driver.Screen());
		Play.Run("tap purchaseMenu.backButton");
		Assert.Contains("menu MainMenuState", Driver.Screen());
	}

	[Fact]
	public void OnAPhoneTheTrialShowsTheBannerAndTheButtonsFitPhoneAndTablet()
	{
		// ToMainMenu passes "phone" through JELLY_PLATFORM.
		Play.ToMainMenu(platform: "phone");
		Assert.Equal(PuyoGame.DeviceType.PHONE, Play.game.currentDevice);
		Assert.Contains("banner shown", Driver.Screen());
		// 50 * 240 / 160 = 75, plus 1 is 76, and 76 / 800 = 0.095, compared to five decimal
		// places.
		Assert.Equal((50 * 240 / 160f + 1) / 800, Play.game.bannerHeight, 5);	// a phone's banner is 50 dp high
		Vector3 topRight = Play.game.camera.ViewportToWorldPoint(new Vector3(1, 1, 0));
		Transform change = Play.game.changeButton.transform;
		// The change button's centre sits 0.75 of its scale in from the right edge of the
		// viewport.
		Assert.Equal(topRight.x - change.localScale.x * 0.75f, change.position.x, 3);

		Play.ToMainMenu(platform: "tablet");
		Assert.Equal(PuyoGame.DeviceType.TABLET, Play.game.currentDevice);
		Vector3 bottomLeft = Play.game.camera.ViewportToWorldPoint(Vector3.zero);
		Transform left = Play.game.leftButton.transform;
		Assert.Equal(bottomLeft.x + left.localScale.x * 0.75f, left.position.x, 3);
		// The right button sits 1.5 of the left button's scale to the right of the left button.
		Assert.Equal(left.position.x + left.localScale.x * 1.5f, Play.game.rightButton.transform.position.x, 3);
		// ToMainMenu sets this variable on every call, but MenuTests starts a scene with
		// Driver.Start directly, so it is cleared here.
		Environment.SetEnvironmentVariable("JELLY_PLATFORM", null);
	}
}
