using UnityEngine;

// A tutorial level: shows its explanation, then deals a fixed sequence of pieces
// and plays them by itself, turn after turn, so that the lesson's piece is seen at work.
public abstract class PuyoLevelTutorial : PuyoLevel
{
	protected string textKey;
	protected int tutorialType = 1;	// 0: bubble alone, 1: bubble and hand on the piece's picture
	
	// how many times each turn's pair is turned before it drops; the turns repeat.
	protected int[] rotations = { 0 };
	private int turn = 0;
	private Piece lastPivot = null;
	
	public PuyoLevelTutorial(PuyoGame game) : base(game)
	{
		randomGeneratePieces = false;
		updateKarmaOn = false;
		goDown = true;
		detonatorRate = diamondRate = bombRate = angryRate = rocketRate = unknownRate = 0;
	}
	
	public override void ActivateLevel()
	{
		base.ActivateLevel();
		TutorialManager.instance.ShowTutorial(LanguageManager.Instance[textKey], tutorialType);
	}
	
	public override void UpdateInput()
	{
		if(game.pivotPiece != lastPivot)
		{
			lastPivot = game.pivotPiece;
			rotatingCount = rotations[turn++ % rotations.Length];
		}
		base.UpdateInput();
	}
}

// A detonator lands on a group of its colour: all of it explodes.
public class PuyoLevelDetonator : PuyoLevelTutorial
{
	public PuyoLevelDetonator(PuyoGame game) : base(game)
	{
		textKey = "tutorial_detonator";
		numberOfColors = 1;
		pieceBufferLenght = 4;
		detonatorRate = 0.25f;
	}
}

// Pairs of two colours; each colour's column goes with the detonator of its colour.
public class PuyoLevelTwoColor : PuyoLevelTutorial
{
	public PuyoLevelTwoColor(PuyoGame game) : base(game)
	{
		textKey = "tutorial_two_colors";
		tutorialType = 0;
		numberOfColors = 2;
		pieceBufferLenght = 8;
		detonatorRate = 0.25f;
		rotations = new int[] { 1 };
	}
}

// An angry piece beside a group that a detonator blows up.
public class PuyoLevelAngryPiece : PuyoLevelTutorial
{
	public PuyoLevelAngryPiece(PuyoGame game) : base(game)
	{
		textKey = "tutorial_angry_jelly";
		numberOfColors = 1;
		pieceBufferLenght = 4;
		detonatorRate = 0.25f;
		angryRate = 0.25f;
		rotations = new int[] { 0, 1 };
	}
}

// A bomb lands among pieces of two colours.
public class PuyoLevelBomb : PuyoLevelTutorial
{
	public PuyoLevelBomb(PuyoGame game) : base(game)
	{
		textKey = "tutorial_bomb";
		numberOfColors = 2;
		pieceBufferLenght = 4;
		bombRate = 0.25f;
		rotations = new int[] { 1 };
	}
}

// Pieces pile up in one column; a rocket lands on them.
public class PuyoLevelRocket : PuyoLevelTutorial
{
	public PuyoLevelRocket(PuyoGame game) : base(game)
	{
		textKey = "tutorial_arrow";
		numberOfColors = 2;
		pieceBufferLenght = 3;
		rocketRate = 0.3f;
	}
}

// A diamond lands on a jelly: every jelly of that colour goes, in any column.
public class PuyoLevelDiamond : PuyoLevelTutorial
{
	public PuyoLevelDiamond(PuyoGame game) : base(game)
	{
		textKey = "tutorial_diamond";
		numberOfColors = 2;
		pieceBufferLenght = 4;
		diamondRate = 0.25f;
		rotations = new int[] { 1, 0 };
	}
}

// An unknown piece lands on a group beside a detonator: whatever the roulette makes of it, it acts.
public class PuyoLevelUnknownPiece : PuyoLevelTutorial
{
	public PuyoLevelUnknownPiece(PuyoGame game) : base(game)
	{
		textKey = "tutorial_unknown";
		numberOfColors = 1;
		pieceBufferLenght = 6;
		detonatorRate = 0.16f;
		unknownRate = 0.16f;
		rotations = new int[] { 0, 1, 1 };
	}
}

// The karma bar fills: a line of crates drops and counts down turn by turn.
public class PuyoLevelKarma : PuyoLevelTutorial
{
	public PuyoLevelKarma(PuyoGame game) : base(game)
	{
		textKey = "tutorial_karma";
		numberOfColors = 1;
		pieceBufferLenght = 4;
		detonatorRate = 0.25f;
		updateKarmaOn = true;
		karmaSpeed = 50;
	}
}
