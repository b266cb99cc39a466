// The rules the play rests on, through the game's own classes on a Grid.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
	/// <summary>
	/// Unlike Play.Place, this makes no graphics, so these rule tests need only a Grid. sizeX and
	/// sizeY give multi-cell pieces.
	/// </summary>
	static Piece Put(Piece.PieceType type, Piece.ColorPiece color, int x, int y, int sizeX = 1, int sizeY = 1)
	{
		Piece p = new Piece(sizeX, sizeY);
		p.pieceType = type;
		p.colorPiece = color;
		p.setPosition(x, y, 0);
		p.Occupy();
		return p;
	}

	/// <summary>
	/// The method collects the explosion trees from the detonator, adds the angry pieces to them
	/// and flattens them by traversal. A piece can come out more than once, which is why the
	/// callers use Distinct.
	/// </summary>
	static List<Piece> Exploding(Piece detonator)
	{
		LinkedList<TreeNode> trees = new LinkedList<TreeNode>(PuyoRules.GetExplosionTrees(detonator));
		PuyoRules.AddAngryPieces(trees);
		List<Piece> pieces = new List<Piece>();
		foreach(TreeNode tree in trees)
			tree.Traverse(p => pieces.Add((Piece)p));
		return pieces;
	}

	[Fact]
	public void ExplosionTakesTheConnectedGroupOfItsColourAndTheAngryPiecesTouchingIt()
	{
		new Grid(6, 17);
		// The detonator joins the red at (1, 16), which touches bigRed on rows 14 and 15. The
		// green at (2, 16) cuts off the red at (3, 16). The angry piece at (2, 15) touches bigRed,
		// while the one at (4, 16) touches only the cut-off red.
		Piece detonator = Put(Piece.PieceType.DETONATOR, Piece.ColorPiece.RED, 0, 16);
		Piece red = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.RED, 1, 16);
		Piece bigRed = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.RED, 1, 14, 1, 2);
		Piece green = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.GREEN, 2, 16);
		Piece redBehindGreen = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.RED, 3, 16);
		Piece angry = Put(Piece.PieceType.ANGRY, Piece.ColorPiece.RED, 2, 15);
		Piece farAngry = Put(Piece.PieceType.ANGRY, Piece.ColorPiece.RED, 4, 16);

		List<Piece> pieces = Exploding(detonator);

		// The key gridY * 10 + gridX sorts by row and then by column, which works because x stays
		// below 10.
		Assert.Equal(new[] { detonator, red, bigRed, angry }.OrderBy(p => p.gridY * 10 + p.gridX), pieces.Distinct().OrderBy(p => p.gridY * 10 + p.gridX));
		Assert.DoesNotContain(green, pieces);
		Assert.DoesNotContain(redBehindGreen, pieces);
		Assert.DoesNotContain(farAngry, pieces);

		Piece bigYellow = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.YELLOW, 2, 4, 2, 2);
		Put(Piece.PieceType.NORMAL, Piece.ColorPiece.YELLOW, 4, 5);	// touches the big piece again, on another of its cells
		// bigYellow covers (2..3, 4..5) and is reached from both sides, yet it is listed only
		// once.
		Assert.Single(Exploding(Put(Piece.PieceType.DETONATOR, Piece.ColorPiece.YELLOW, 1, 5)), p => p == bigYellow);

		Piece lonely = Put(Piece.PieceType.DETONATOR, Piece.ColorPiece.BLUE, 5, 10);
		// A detonator with no same-coloured neighbour yields no trees.
		Assert.Empty(PuyoRules.GetExplosionTrees(lonely));
	}

	[Fact]
	public void PiecesMoveWithinTheBoardAndStopOnWhatIsBelow()
	{
		new Grid(6, 17);
		Piece p = new Piece();
		p.setPosition(0, 14, 0);
		Assert.False(p.CanGoLeft());
		Assert.True(p.CanGoRight());

		for(int i = 0; i < Piece.Y_STEPS; i++)
			p.GoDown();
		Assert.Equal(15, p.gridY);
		Assert.Equal(0, p.yStep);

		Put(Piece.PieceType.NORMAL, Piece.ColorPiece.BLUE, 0, 16);
		Assert.False(p.CanGoDown());
		p.setPosition(1, 15, 0);
		Assert.True(p.CanGoDown());
		p.GoDown();
		Assert.False(p.CanGoLeft());	// half a cell down, the piece below on the left is in the way

		p.setPosition(5, 16, 0);
		Assert.False(p.CanGoDown());
		Assert.False(p.CanGoRight());
	}

	[Fact]
	public void GridQueriesListEachPieceOnce()
	{
		new Grid(6, 17);
		Piece big = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.RED, 0, 15, 2, 2);
		Piece detonator = Put(Piece.PieceType.DETONATOR, Piece.ColorPiece.RED, 2, 16);
		Piece bomb = Put(Piece.PieceType.BOMB, Piece.ColorPiece.RED, 2, 14);
		Piece blueBelowBomb = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.BLUE, 2, 15);
		Piece rocket = Put(Piece.PieceType.ROCKET, Piece.ColorPiece.BLUE, 4, 12);
		Piece low = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.GREEN, 4, 16);
		Piece high = Put(Piece.PieceType.NORMAL, Piece.ColorPiece.GREEN, 4, 14);

		List<Piece> found = new List<Piece>();
		Grid.instance.GetPieceOfType(found, Piece.PieceType.NORMAL);
		// The pieces are listed by top row and then column, and the 2x2 piece appears once: high
		// (4, 14), big (0, 15), blue (2, 15), low (4, 16).
		Assert.Equal(new[] { high, big, blueBelowBomb, low }, found);

		found.Clear();
		Grid.instance.GetPiecesWithColor(found, Piece.ColorPiece.RED);
		// The red bomb at (2, 14) is not among the red pieces listed here.
		Assert.Equal(new[] { big, detonator }, found);

		found.Clear();
		Grid.instance.GetAdjacentPieces(found, bomb.gridX, bomb.gridY);
		// The big piece touches the bomb's cell only at its corner, (1, 15), and is still counted
		// as adjacent.
		Assert.Equal(new[] { big, blueBelowBomb }, found);

		found.Clear();
		Grid.instance.GetColumnPieces(found, rocket.gridX, rocket.gridY);
		// Only the pieces below the rocket in its column are listed, from top to bottom.
		Assert.Equal(new[] { high, low }, found);
	}

	[Fact]
	public void ClusteringMergesSameColourNormalBlocksBiggestFirst()
	{
		Play.NewGame();
		// NewGame gives Play.Place a game to draw with. The new Grid makes sure the board holds
		// only the pieces placed below.
		new Grid(6, 17);
		for(int x = 0; x < 3; x++)
			for(int y = 14; y < 17; y++)
				Play.Place(Piece.PieceType.NORMAL, Piece.ColorPiece.RED, x, y);
		for(int y = 12; y < 17; y++)
			Play.Place(Piece.PieceType.NORMAL, Piece.ColorPiece.GREEN, 4, y);
		Play.Place(Piece.PieceType.NORMAL, Piece.ColorPiece.GREEN, 5, 16);
		Play.Place(Piece.PieceType.DETONATOR, Piece.ColorPiece.GREEN, 5, 15);
		Play.Place(Piece.PieceType.NORMAL, Piece.ColorPiece.GREEN, 5, 14);

		List<Piece> complex = Clustering.GetComplexPieces();

		Assert.Equal(2, complex.Count);
		Piece red = complex.Single(p => p.colorPiece == Piece.ColorPiece.RED);
		Assert.Equal(new[] { 0, 14, 3, 3 }, new[] { red.gridX, red.gridY, red.sizeX, red.sizeY });
		Piece green = complex.Single(p => p.colorPiece == Piece.ColorPiece.GREEN);
		// The green complex piece is 1x3 at (4, 14), not the whole five-high column.
		Assert.Equal(new[] { 4, 14, 1, 3 }, new[] { green.gridX, green.gridY, green.sizeX, green.sizeY });
	}

	[Fact]
	public void RecordsAreKeptEncryptedAndATamperedScoreIsNotRead()
	{
		Assert.Equal("1234", Cypher.Decrypt(Cypher.Encrypt("1234", "key"), "key"));

		Play.ToMainMenu();
		PlayerData.SaveScoreRecord("Ann", 120, 3);
		string cipher = PlayerPrefs.GetString("cscore_0");
		// The first record is stored under cscore_0, and its plain score does not appear in the
		// stored text.
		Assert.DoesNotContain("120", cipher);
		PlayerData.Load();
		Assert.Equal(new PlayerScore("Ann", 120, 3), PlayerData.GetPlayersScores().First.Value);

		byte[] bytes = System.Convert.FromBase64String(cipher);
		// Flipping one bit of the first decoded byte makes Load read that record's score as -1.
		bytes[0] ^= 1;
		PlayerPrefs.SetString("cscore_0", System.Convert.ToBase64String(bytes));
		PlayerData.Load();
		Assert.Equal(-1, PlayerData.GetPlayersScores().First.Value.score);
	}
}
