// The eight tutorials, from the help menu: pages, then a board that plays the lesson by itself.
using System;
using System.Collections.Generic;
using Xunit;

public class TutorialTests
{
	static PuyoGame game { get { return Play.game; } }

	static bool Has(Func<Piece, bool> match)
	{
		// Every cell is scanned, so a multi-cell piece is tested once per cell it covers. That is
		// enough for a yes-or-no answer.
		for(int x = 0; x < Grid.instance.width; x++)
			for(int y = 0; y < Grid.instance.height; y++)
				if(Grid.instance.GetPiece(x, y) != null && match(Grid.instance.GetPiece(x, y)))
					return true;
		return false;
	}

	static bool Is(Piece.PieceType type)
	{
		return Has(p => p.pieceType == type);
	}

	/// <summary>
	/// The method stores the colour of the piece the diamond points at and always returns true, so
	/// it can sit inside a Has condition.
	/// </summary>
	static bool Pointing(Piece diamond, ref Piece.ColorPiece color)
	{
		color = diamond.GetPointedPiece().colorPiece;
		return true;
	}

	static bool BoardEmpty()
	{
		return !Has(p => true);
	}

	static void Open(string tutorial)
	{
		// The method taps the tutorial and then presses through its pages until the demonstration
		// board takes over.
		Play.Run("tap tutorialMenu." + tutorial);
		while(TutorialManager.instance.tutorialActive)
			Play.Run("press BUTTON");
	}

	[Fact]
	public void TutorialRunsFromTheMenuThroughItsPagesToItsDemonstration()
	{
		Play.ToMainMenu();
		Play.Run("tap helpButton", "tap tutorialMenu.detonator", "frames 60");
		string screen = Driver.Screen();
		Assert.Contains("text tutorialText2: This is a detonator", screen);
		Assert.Contains("show hand", screen);
		// During a tutorial the score text is empty, and the tutorial menu's buttons are hidden.
		Assert.Contains("text scoreText: \n", screen);
		Assert.DoesNotContain("tutorialMenu.bomb", screen);
		Assert.Equal(game.stateReady, game.GetCurrentState());

		// Two presses reach the "Watch!" page, and a third brings up the Exit and Next buttons.
		Play.Run("press BUTTON", "press BUTTON");
		Assert.Contains("text tutorialText2: Watch!", Driver.Screen());
		Play.Run("press BUTTON");
		Assert.Contains("text tutorialTextExit: Exit", Driver.Screen());
		Assert.Contains("text tutorialTextNext: Next", Driver.Screen());

		// The demonstration places a detonator and then clears the board by itself.
		Assert.True(Play.Until(() => Is(Piece.PieceType.DETONATOR)));
		Assert.True(Play.Until(BoardEmpty));
	}

	[Fact]
	public void EachTutorialShowsItsPieceAtWork()
	{
		// BLUE holds only until the diamond lesson's first check finds a diamond and overwrites
		// this with the colour it points at. The second check then needs that colour gone while
		// other pieces remain.
		Piece.ColorPiece pointed = Piece.ColorPiece.BLUE;
		var lessons = new List<Tuple<string, Func<bool>, Func<bool>>>
		{
			Tuple.Create<string, Func<bool>, Func<bool>>("detonator", () => Is(Piece.PieceType.DETONATOR), BoardEmpty),
			Tuple.Create<string, Func<bool>, Func<bool>>("twoColor",
				() => Has(p => p.pieceType == Piece.PieceType.DETONATOR && p.colorPiece == Piece.ColorPiece.BLUE) && Has(p => p.pieceType == Piece.PieceType.DETONATOR && p.colorPiece == Piece.ColorPiece.GREEN),
				BoardEmpty),
			Tuple.Create<string, Func<bool>, Func<bool>>("angryPiece", () => Is(Piece.PieceType.ANGRY) && Is(Piece.PieceType.DETONATOR), BoardEmpty),
			Tuple.Create<string, Func<bool>, Func<bool>>("bomb", () => Is(Piece.PieceType.BOMB), BoardEmpty),
			Tuple.Create<string, Func<bool>, Func<bool>>("rocket", () => Has(p => p.pieceType == Piece.PieceType.ROCKET && p.gridY < 14), BoardEmpty),
			Tuple.Create<string, Func<bool>, Func<bool>>("diamond",
				() => Has(p => p.pieceType == Piece.PieceType.DIAMOND && Pointing(p, ref pointed)),
				() => !Is(Piece.PieceType.DIAMOND) && !Has(p => p.colorPiece == pointed) && !BoardEmpty()),
			Tuple.Create<string, Func<bool>, Func<bool>>("unknown", () => Is(Piece.PieceType.UNKNOWN) && game.GetCurrentState() == game.stateRoulette, BoardEmpty),
			Tuple.Create<string, Func<bool>, Func<bool>>("karma", () => Has(p => p.pieceType == Piece.PieceType.KARMA && p.karmaValue == 1),
				() => !Is(Piece.PieceType.KARMA) && Has(p => p.pieceType == Piece.PieceType.NORMAL && p.gridY == 16 && p.gridX != 2)),
		};
		foreach(var lesson in lessons)
		{
			Play.ToMainMenu();
			Play.Run("tap helpButton");
			Open(lesson.Item1);
			// Each lesson starts from a fresh main menu. Its first check gets up to 2400 frames,
			// its second the default 900, and no tutorial may add score.
			Assert.True(Play.Until(lesson.Item2, 2400), lesson.Item1 + " shows its piece");
			Assert.True(Play.Until(lesson.Item3), lesson.Item1 + " shows its result");
			Assert.Equal(0, game.GetScore());
		}
	}

	[Fact]
	public void NextStartsTheFollowingTutorialAndExitOrMenuReturnToTheTutorialMenu()
	{
		Play.ToMainMenu();
		Play.Run("tap helpButton");
		Open("diamond");
		// Next from the diamond lesson starts the unknown-piece lesson.
		Play.Run("tap tutorialTextNext", "frames 2");
		Assert.Equal(PuyoGame.TutorialType.UNKNOWN, game.tutorialType);
		Assert.Contains("text tutorialText2: This is an unknown piece.", Driver.Screen());
		while(TutorialManager.instance.tutorialActive)
			Play.Run("press BUTTON");
		// Once the pages are done, MENU returns to the tutorial menu.
		Play.Run("frames 60", "press MENU");
		Assert.Contains("menu TutorialMenuState", Driver.Screen());

		Open("karma");
		string screen = Driver.Screen();
		Assert.Contains("text tutorialTextExit: Exit", screen);
		// The karma lesson offers Exit but no Next.
		Assert.DoesNotContain("tutorialTextNext", screen);
		Play.Run("press DOWN", "frames 2");
		Assert.True(TutorialManager.instance.hand.active);
		// DOWN brings up the hand, and BUTTON then returns to the tutorial menu.
		Play.Run("press BUTTON", "frames 2");
		Assert.Contains("menu TutorialMenuState", Driver.Screen());
	}
}
