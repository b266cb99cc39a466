// The online account and global high scores, on the score-board stand-in's file.
using Xunit;

public class AccountTests
{
	[Fact]
	public void GlobalHighScoresRankThePlayersOfOneBoardBestFirst()
	{
		// Both ToMainMenu calls get this one board file, so the second run sees the record the
		// first run sent.
		string board = Play.TempFile();
		Play.ToMainMenu(board: board);
		PlayerData.SaveScoreRecord("Ann", 500, 2);
		Play.Run("tap globalHighscoreButton");
		// Straight after the tap, with no frames run yet, the menu still shows the connecting
		// text.
		Assert.Contains("text connecting: Connecting...", Driver.Screen());

		Play.ToMainMenu(board: board);
		PlayerData.SaveScoreRecord("Bob", 300, 1);
		Play.Run("tap globalHighscoreButton", "frames 4");
		string screen = Driver.Screen();
		// The board lists its own player names, player1 and player2, not the names passed to
		// SaveScoreRecord. The best score, 500, is row 0 and is the only row drawn with the
		// gradient.
		Assert.Contains("text globalHighscoreMenu.playerName0: player1 (gradient)\ntext globalHighscoreMenu.playerScore0: 500 (gradient)\ntext globalHighscoreMenu.playerLevel0: 1 (gradient)", screen);
		Assert.Contains("text globalHighscoreMenu.playerName1: player2\ntext globalHighscoreMenu.playerScore1: 300\ntext globalHighscoreMenu.playerLevel1: 2\n", screen);
		// Only two players sent records to this board, so there is no third row.
		Assert.DoesNotContain("playerName2", screen);

		Play.Run("press MENU");
		Assert.Contains("menu MainMenuState", Driver.Screen());
	}

	[Fact]
	public void UnreachableBoardShowsTheConnectionError()
	{
		// A path in a directory that does not exist leaves the board unreachable.
		Play.ToMainMenu(board: "/nonexistent/scoreboard.txt");
		Play.Run("tap globalHighscoreButton", "frames 4");
		Assert.Contains("text message: Connection error", Driver.Screen());
		Play.Run("tap errorMenu.okButton");
		Assert.Contains("menu MainMenuState", Driver.Screen());
	}

	[Fact]
	public void AccountRenamesThePlayerOnTheBoard()
	{
		Play.ToMainMenu();
		Play.Run("tap accountButton", "frames 2");
		// The account field opens on the board's name for this player.
		Assert.Contains("field player1", Driver.Screen());
		Play.Run("type Zed", "tap accountMenu.okButton", "frames 2");
		Assert.Contains("menu MainMenuState", Driver.Screen());

		Play.Run("tap globalHighscoreButton", "frames 4");
		// The new name replaces player1 in row 0 without a new score being saved.
		Assert.Contains("text globalHighscoreMenu.playerName0: Zed", Driver.Screen());
	}
}
