// Arcade play, run from the host: the falling pair, the pieces' effects, karma and levels.
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// These are short aliases for the piece types and colours used in the arrangements below.
	/// </summary>
	const Piece.PieceType NORMAL = Piece.PieceType.NORMAL, ANGRY = Piece.PieceType.ANGRY, DETONATOR = Piece.PieceType.DETONATOR;
	const Piece.ColorPiece RED = Piece.ColorPiece.RED, GREEN = Piece.ColorPiece.GREEN, BLUE = Piece.ColorPiece.BLUE, YELLOW = Piece.ColorPiece.YELLOW;

	static PuyoGame game { get { return Play.game; } }

	[Fact]
	public void PairMovesAndTurnsByKeysAndTouchThenLandsAndFallsIntoGaps()
	{
		Play.NewGame();
		Piece pivot = game.pivotPiece, rotating = game.rotatingPiece;
		// A new pair enters in column 2, with the rotating piece one row below the pivot (y grows
		// downward, and 16 is the bottom row).
		Assert.Equal(new[] { 2, 2, 1 }, new[] { pivot.gridX, rotating.gridX, rotating.gridY - pivot.gridY });
		// The preview shows the next pair as two symbols.
		Assert.Matches("next [a-zA-Z?^]{2}", Driver.Screen());

		Play.Run("press LEFT", "frames 6");
		Assert.Equal(new[] { 1, 1 }, new[] { pivot.gridX, rotating.gridX });
		Play.Run("tap rightButton", "frames 6");
		Assert.Equal(new[] { 2, 2 }, new[] { pivot.gridX, rotating.gridX });
		// A turn puts the rotating piece left of the pivot in the same row, and 30 frames let the
		// turn finish.
		Play.Run("press BUTTON", "frames 30");
		Assert.Equal(new[] { 1, pivot.gridY }, new[] { rotating.gridX, rotating.gridY });
		// A second turn, by touch this time, puts the rotating piece above the pivot.
		Play.Run("tap changeButton");
		Assert.Equal(new[] { 2, pivot.gridY - 1 }, new[] { rotating.gridX, rotating.gridY });
		Play.Run("press UP");
		Assert.Equal(new[] { 3, pivot.gridY }, new[] { rotating.gridX, rotating.gridY });

		Play.Run("hold DOWN", "frames 3");
		// While DOWN is held, the scia trail is visible and growing.
		Assert.True(game.scia.gameObject.active && game.scia.currentSize > 0);
		// The red piece at (3, 16) sits under the rotating piece's column, so the two halves land
		// at different heights.
		Play.Place(NORMAL, RED, 3, 16);
		Play.Drop(ANGRY, RED, ANGRY, RED);
		// The pivot reaches the bottom row of column 2, while the rotating piece stops on the red
		// piece at (3, 15).
		Assert.Equal(new[] { 2, 16, 3, 15 }, new[] { pivot.gridX, pivot.gridY, rotating.gridX, rotating.gridY });
		Assert.Same(pivot, Grid.instance.GetPiece(2, 16));

		Play.Run("press LEFT", "frames 6", "press LEFT", "frames 6", "press BUTTON");	// at the wall a turn kicks the pair right
		// Starting from column 2, two lefts bring the pivot to column 0. The turn would push the
		// rotating piece past the wall, so the pair shifts one column right: pivot in 1, rotating
		// piece in 0.
		Assert.Equal(new[] { 1, 0 }, new[] { game.pivotPiece.gridX, game.rotatingPiece.gridX });
	}

	[Fact]
	public void SameColourBlocksMergeIntoOneComplexPiece()
	{
		Play.NewGame();
		// Four reds stand at column 1 rows 14 to 16 and at (2, 16). The red pair then lands in
		// column 2 on rows 14 and 15, which completes a 2-wide, 3-high block.
		Play.Place(NORMAL, RED, 1, 16);
		Play.Place(NORMAL, RED, 1, 15);
		Play.Place(NORMAL, RED, 1, 14);
		Play.Place(NORMAL, RED, 2, 16);
		Play.Drop(NORMAL, RED, NORMAL, RED);
		Piece complex = Grid.instance.GetPiece(1, 14);
		Assert.Equal(new[] { 2, 3 }, new[] { complex.sizeX, complex.sizeY });
		Assert.Same(complex, Grid.instance.GetPiece(2, 16));
		Assert.Single(Driver.Screen().Split('\n'), line => line.StartsWith("complex "));
		// The board's last row shows red in columns 1 and 2, and after it comes the complex
		// piece's line with its size, colour letter and top-left cell.
		Assert.Contains("\n.rr...\ncomplex 2x3 r at 1 14\nnext ", Driver.Screen());
	}

	[Fact]
	public void DetonatorExplodesItsGroupWithTheAngryPiecesAndChainsScoreACombo()
	{
		Play.NewGame();
		Play.Place(NORMAL, RED, 0, 16);
		Play.Place(NORMAL, RED, 0, 15);
		Play.Place(ANGRY, RED, 1, 16);
		Play.Place(DETONATOR, GREEN, 1, 15);
		// Two lefts bring the pair to column 0. There the red detonator lands on the two reds, and
		// the red angry piece at (1, 16) touches them.
		Play.Run("press LEFT", "frames 6", "press LEFT", "frames 6");
		Play.Drop(NORMAL, GREEN, DETONATOR, RED);

		// Skip(2) leaves out the two entry rows, and every row below them must be empty after the
		// chain.
		Assert.All(Play.Board().Skip(2), row => Assert.Equal("......", row));
		Assert.True(game.GetScore() > 0);
		Assert.True(game.esultSweet.active);
		Assert.Contains("show esultSweet", Driver.Screen());
	}

	[Fact]
	public void BombRocketAndDiamondRemoveWhatTheyHit()
	{
		Play.NewGame();
		Play.Place(NORMAL, GREEN, 1, 16);
		Play.Place(NORMAL, BLUE, 2, 16);
		Play.Place(NORMAL, RED, 3, 16);
		Play.Run("press LEFT", "frames 6");
		Play.Drop(ANGRY, RED, Piece.PieceType.BOMB, RED);	// lands on the green: the pieces around it go, not the red two cells away
		// The Replace gives "...r..", so only the red at column 3 remains on row 16.
		Assert.Equal("..b^..".Replace("b^", ".r"), Play.Board()[16]);
		Assert.Equal(1, Play.Count('r') + Play.Count('a'));

		Play.Place(NORMAL, GREEN, 3, 15);
		Play.Place(NORMAL, BLUE, 3, 14);
		Play.Run("press RIGHT", "frames 6");
		Play.Drop(NORMAL, YELLOW, Piece.PieceType.ROCKET, RED);
		// The pair lands in column 3 with the rocket at row 13 and the yellow at 12. Read from row
		// 16 upward, the column is "y....": the rocket removed everything below it and the yellow
		// fell to the bottom.
		Assert.Equal("y....", string.Concat(Play.Board().Skip(12).Select(row => row[3]).Reverse()));

		Play.Place(NORMAL, RED, 0, 16);
		Play.Place(NORMAL, RED, 5, 16);
		Play.Place(NORMAL, GREEN, 4, 16);
		Play.Run("press LEFT", "frames 6", "press LEFT", "frames 6");
		// The diamond lands on the red at (0, 15). Afterwards row 16 keeps the yellows and the
		// green but not the red at column 5, and no red or diamond is left anywhere.
		Play.Drop(NORMAL, YELLOW, Piece.PieceType.DIAMOND, RED);
		Assert.Equal("y..yg.", Play.Board()[16]);
		Assert.Equal(0, Play.Count('r') + Play.Count('d'));
	}

	[Fact]
	public void UnknownPieceBecomesThePieceTheRouletteStopsOnAndActs()
	{
		Play.NewGame();
		Play.Place(NORMAL, RED, 2, 16);
		Play.Place(NORMAL, RED, 2, 15);
		game.pivotPiece.pieceType = ANGRY;
		// The types are set directly, and the pair lands in column 2 on the reds, putting the
		// unknown piece at (2, 14).
		game.rotatingPiece.pieceType = Piece.PieceType.UNKNOWN;
		Play.Run("hold DOWN");
		Assert.True(Play.Until(() => game.GetCurrentState() == game.stateRoulette));
		Play.Run("release DOWN", "frames 20");
		Assert.Contains("show roulette", Driver.Screen());
		Play.Run("press BUTTON");
		Assert.True(Play.Until(() => game.GetCurrentState() != game.stateRoulette));
		// The chosen type is read from (2, 14) as soon as the roulette ends, before the piece acts
		// and leaves the cell.
		Piece.PieceType choice = Grid.instance.GetPiece(2, 14).pieceType;
		Assert.True(Play.Until(() => game.GetCurrentState() == game.statePlay));

		Assert.Equal(0, Play.Count('?'));
		if(choice == ANGRY)	// an angry piece does nothing by itself
			Assert.Equal(2, Play.Count('r'));
		else
			Assert.True(Play.Count('r') < 2 && Play.Count('o') + Play.Count('^') + Play.Count('d') == 0, choice + " acted");
	}

	[Fact]
	public void KarmaFillsDropsCratesThatCountDownAndExplosionsLowerIt()
	{
		Play.NewGame();
		game.SetLevel(2);
		float karma = game.stateCrates.karma;
		Play.Run("frames 30");
		Assert.True(game.stateCrates.karma > karma);
		// The karma bar's size mirrors the karma value.
		Assert.Equal(game.stateCrates.karma, game.karmaBar.currentSize);

		// With karma full, the next landing drops six crates showing 5, one per cell counted.
		game.stateCrates.UpdateKarma(1);
		Play.Drop(ANGRY, RED, ANGRY, RED);
		Assert.Equal(6, Play.Count('5'));
		// Each later landing counts all six down by one, from 4 to 1.
		for(int turn = 4; turn >= 1; turn--)
		{
			Play.Drop(ANGRY, RED, ANGRY, RED);
			Assert.Equal(6, Play.Count((char)('0' + turn)));
		}
		Play.Drop(ANGRY, RED, ANGRY, RED);
		Piece crate = Grid.instance.GetPiece(0, 16);
		Assert.Equal(NORMAL, crate.pieceType);
		// After the sixth landing the crates are normal pieces of one colour, and "bgry" indexed
		// by the colour value gives that colour's board letter.
		Assert.Equal(6, Play.Count("bgry"[(int)crate.colorPiece]));

		game.stateCrates.UpdateKarma(0.5f);
		karma = game.stateCrates.karma;
		Play.Run("press LEFT", "frames 6", "press LEFT", "frames 6");
		// A detonator of the crates' colour, dropped in column 0, explodes them and lowers the
		// karma.
		Play.Drop(ANGRY, RED, DETONATOR, crate.colorPiece);
		Assert.True(game.stateCrates.karma < karma);
	}

	[Fact]
	public void EnoughExplodedPiecesRaiseTheLevelAndTheTrialStopsAfterTheFreeLevels()
	{
		Play.NewGame();
		float fallTime = game.desiredFallTime;
		Material background = Background.instance.frontImage.renderer.sharedMaterial;
		// The loop puts 42 reds on columns 0 to 5, rows 10 to 16. The red detonator then lands on
		// top of them in column 2 and explodes them all.
		for(int x = 0; x < 6; x++)
			for(int y = 10; y < 17; y++)
				Play.Place(NORMAL, RED, x, y);
		Play.Drop(ANGRY, RED, DETONATOR, RED);
		Assert.Equal(1, game.GetLevel());
		// A GetLevel of 1 is shown as "Level 2".
		Assert.Contains("text levelText: Level 2", Driver.Screen());
		Assert.Contains("show levelText", Driver.Screen());
		Assert.True(game.desiredFallTime < fallTime);
		Assert.NotSame(background, Background.instance.frontImage.renderer.sharedMaterial);

		// Going past FREE_LEVELS in the trial pauses the game on the purchase menu. Tapping buy
		// keeps it paused until the store reports success for "full_version", and that report both
		// resumes play and unlocks the full game.
		game.SetLevel(PurchaseManager.FREE_LEVELS + 1);
		Assert.True(game.paused);
		Assert.Contains("menu PurchaseMenuState", Driver.Screen());
		Play.Run("tap purchaseMenu.purchaseButton");
		Assert.True(game.paused);

		IABAndroidManager.purchaseSucceeded("full_version");
		Assert.False(game.paused);
		Assert.True(game.purchaseManager.fullGamePlayable);
	}
}
