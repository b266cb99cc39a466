// Test helper: runs the game through the host as a player does, each test on fresh PlayerPrefs and score-board files.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static PuyoGame game { get { return Scenes.game; } }
	public static MenuController menu { get { return Scenes.menu; } }

	public static string TempFile()
	{
		// The file is not created. A missing file means fresh prefs, or an empty board, on first
		// use.
		return Path.Combine(Path.GetTempPath(), "jelly-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	// Loads GameScene (as the logos would) and taps the cover to open the main menu.
	public static void ToMainMenu(string prefs = null, string board = null, string platform = null)
	{
		// These must be set before Driver.Start so the scene reads them. A null platform clears
		// the variable.
		Environment.SetEnvironmentVariable("JELLY_PREFS", prefs ?? TempFile());
		Environment.SetEnvironmentVariable("JELLY_SCOREBOARD", board ?? TempFile());
		Environment.SetEnvironmentVariable("JELLY_PLATFORM", platform);
		Driver.Start("GameScene");
		Run("frames 20", "tap tapScreen", "frames 2");
	}

	// A new arcade game, the first-play menu already seen, up to the first falling pair.
	public static void NewGame(string prefs = null)
	{
		ToMainMenu(prefs);
		// With the first-play flag off, the new game skips the tutorial offer.
		PlayerData.SetFirstPlayOff();
		Run("tap newGameButton");
		Assert.True(Until(() => game.GetCurrentState() == game.statePlay));
	}

	public static string Run(params string[] commands)
	{
		StringBuilder output = new StringBuilder();
		foreach(string command in commands)
			output.Append(Driver.Execute(command)).Append('\n');
		return output.ToString();
	}

	public static bool Until(Func<bool> condition, int frames = 900)
	{
		// Runs at most the given number of frames and stops early once the condition holds. The
		// final check reports whether it ever held.
		for(int i = 0; i < frames && !condition(); i++)
			PlayerLoop.Frame();
		return condition();
	}

	public static string[] Board()
	{
		string[] lines = Driver.Screen().Split('\n');
		// IndexOf gives -1 when there is no "board" line, which makes start 0 and the result
		// empty.
		int start = Array.IndexOf(lines, "board") + 1;
		return start == 0 ? new string[0] : lines.Skip(start).Take(Grid.instance.height).ToArray();
	}

	// Pieces on the board below the two rows where a new pair enters.
	public static int Count(char letter)
	{
		return string.Concat(Board().Skip(2)).Count(c => c == letter);
	}

	// A piece on the board, made as the game makes them.
	public static Piece Place(Piece.PieceType type, Piece.ColorPiece color, int x, int y)
	{
		Piece p = new Piece();
		p.pieceType = type;
		p.colorPiece = color;
		PieceGraphics pg = game.InstantiatePieceObject(type, (int)color).GetComponent<PieceGraphics>();
		pg.transform.parent = game.gridTransform;
		pg.piece = p;
		p.graphics = pg;
		p.setPosition(x, y, 0);
		p.Occupy();
		return p;
	}

	// The falling pair becomes these pieces, then drops to the bottom of its columns.
	public static void Drop(Piece.PieceType pivot, Piece.ColorPiece pivotColor, Piece.PieceType rotating, Piece.ColorPiece rotatingColor, params string[] moves)
	{
		game.pivotPiece.pieceType = pivot;
		game.pivotPiece.colorPiece = pivotColor;
		game.rotatingPiece.pieceType = rotating;
		game.rotatingPiece.colorPiece = rotatingColor;
		foreach(string move in moves)
			Run("press " + move, "frames 6");
		// Kept so a new pair can be told apart from the one that landed.
		Piece landing = game.pivotPiece;
		// DOWN is held until the pair lands, then released so it does not also drop the next pair.
		Run("hold DOWN");
		Assert.True(Until(() => game.GetCurrentState() != game.statePlay));
		Run("release DOWN");
		// && binds before ||: either a new pair is in play or the game is over.
		Assert.True(Until(() => game.GetCurrentState() == game.statePlay && game.pivotPiece != landing || game.GetCurrentState() == game.stateGameOver));
	}
}
