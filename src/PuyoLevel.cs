/*
 * Base behaviour for a game level: switching the active level, building a bag of upcoming pieces
 * and turning them into scene objects, and replaying scripted tutorial input. GetTutorial and
 * GetArcadeLevel deactivate the game's current level, then create or reuse a level and activate
 * it, so callers must keep the returned level. FillPieceBuffer fills pieceBuffer with a fixed mix
 * of piece types. GeneratePiece draws from that buffer, refills it when empty, and instantiates
 * the matching prefab under the next-piece slot. UpdateInput consumes one unit of the scripted
 * move counters per call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class PuyoLevel
{
    /// <summary>
    /// Base of the explosion threshold; each game level adds 10 to it.
    /// </summary>
    protected const int MIN_EXPLOSION_THRESHOLD = 40;
	protected PuyoGame game;
	
	/// <summary>
	/// Index into game.pieceColors for the next colored piece; it is kept across buffer fills, so
	/// the color cycle resumes where the last fill stopped.
	/// </summary>
	protected int lastPieceColor = 0;
	/// <summary>
	/// Counts FillPieceBuffer calls since the last ActivateLevel.
	/// </summary>
	protected int fillBufferCount = 0;
	
	protected int karmaSpeed = 0; // 0 means not used
	
	// methods
	public PuyoLevel(PuyoGame game)
	{
		this.game = game;
	}
	
    public virtual void ActivateLevel()
    {
        this.fillBufferCount = 0;
    }

    public virtual void DeactivateLevel()
    {}

    /// <summary>
    /// Grows linearly with the level, which is read from the PuyoGame singleton rather than
    /// this.game: level 0 gives 40 and level 3 gives 70.
    /// </summary>
    public int GetExplosionsThreshold()
    {
        return MIN_EXPLOSION_THRESHOLD + 10 * PuyoGame.instance.GetLevel();
    }

	public PuyoLevel GetTutorial(PuyoGame game)
	{
		// Starts as the current level, so a tutorial type that matches no case reactivates the
		// level that was just deactivated.
		PuyoLevel newLevel = game.currentLevel;
		if(game.currentLevel != null)
		{
			game.currentLevel.DeactivateLevel();
		}
		
		switch(game.tutorialType)
		{
			case PuyoGame.TutorialType.DETONATOR:
				newLevel = new PuyoLevelDetonator(game);
				break;
			case PuyoGame.TutorialType.TWO_COLORS:
				newLevel = new PuyoLevelTwoColor(game);
				break;
			case PuyoGame.TutorialType.ANGRY_PIECES:
				newLevel = new PuyoLevelAngryPiece(game);
				break;
			case PuyoGame.TutorialType.BOMB:
				newLevel = new PuyoLevelBomb(game);
				break;
			case PuyoGame.TutorialType.ROCKET:
				newLevel = new PuyoLevelRocket(game);
				break;
			case PuyoGame.TutorialType.DIAMOND:
				newLevel = new PuyoLevelDiamond(game);
				break;
			case PuyoGame.TutorialType.UNKNOWN:
				newLevel = new PuyoLevelUnknownPiece(game);
				break;
			case PuyoGame.TutorialType.KARMA:
				newLevel = new PuyoLevelKarma(game);
				break;
		}
        newLevel.ActivateLevel();
			
		return newLevel;
	}
	
	public PuyoLevel GetArcadeLevel()
	{
        PuyoLevel newLevel = game.currentLevel;
		if(game.currentLevel != null)
		{
			game.currentLevel.DeactivateLevel();
		}
		
		// An existing arcade level is reused rather than recreated, so its buffer and color index
		// carry over, and ActivateLevel is simply called on it again.
		if(game.currentLevel is PuyoLevelArcade)
		{
			newLevel = game.currentLevel;
		}
		else
		{
			newLevel = new PuyoLevelArcade(game);
		}
		newLevel.ActivateLevel();
		
		return newLevel;
	}
	
	// Piece-generation
	
	// rates used for the generation of special pieces
	protected float detonatorRate = 0.16f;
	protected float diamondRate = 0.008f;
	protected float bombRate = 0.008f;
	protected float angryRate = 0.04f;
	protected float rocketRate = 0.008f;
	protected float unknownRate = 0.008f;
	
	
	/// <summary>
	/// Total pieces created per FillPieceBuffer call; the per-type counts there always add up to
	/// this value.
	/// </summary>
	protected int pieceBufferLenght = 120;
	protected LinkedList<Piece> pieceBuffer = new LinkedList<Piece>();
	protected bool randomGeneratePieces = true; // if true takes random pieces from pieceBuffer
	protected int numberOfColors = 4; // number of colors pieces may have (is not the number of colors in pieceColors!)
	
    public bool updateKarmaOn = true;
	
	// generate a piece from the buffer
	public virtual Piece GeneratePiece()
	{
		GameObject pieceGO = null;

        int currentPiecesBufferLenght = pieceBuffer.Count;
		// A refill adds exactly pieceBufferLenght pieces, so the local count can be set without
		// reading Count again.
		if(currentPiecesBufferLenght == 0)
		{
			FillPieceBuffer();
            currentPiecesBufferLenght = pieceBufferLenght;
		}
		
		LinkedListNode<Piece> extractedNode;
		// Random.Range with int bounds excludes the upper bound, giving an index from 0 to count -
		// 1. Taking Last instead draws the buffer in reverse fill order, so normal pieces come out
		// first and diamonds last.
		if(randomGeneratePieces)
		extractedNode = pieceBuffer.Get(UnityEngine.Random.Range(0, currentPiecesBufferLenght));
		else
		extractedNode = pieceBuffer.Last;
		
		Piece p = extractedNode.Value;
		// Removing the node means each buffered piece is drawn at most once per fill.
		pieceBuffer.Remove(extractedNode);
		
		switch(p.pieceType)
		{
		// Only detonator and normal pieces get a per-color material, indexed by the piece's color
		// value; the special types keep their prefab's material.
		case Piece.PieceType.DETONATOR:
			pieceGO = (GameObject) GameObject.Instantiate(game.detonatorPrefab);
			pieceGO.renderer.material = game.detonatorMaterials[(int)p.colorPiece];
			break;
		case Piece.PieceType.DIAMOND:
			pieceGO = (GameObject) GameObject.Instantiate(game.diamondPrefab);
			break;
		case Piece.PieceType.BOMB:
			pieceGO = (GameObject) GameObject.Instantiate(game.bombPrefab);
			break;
		case Piece.PieceType.ANGRY:
			pieceGO = (GameObject) GameObject.Instantiate(game.angryPrefab);
			break;
		case Piece.PieceType.ROCKET:
			pieceGO = (GameObject) GameObject.Instantiate(game.rocketPrefab);
			break;
		case Piece.PieceType.UNKNOWN:
			pieceGO = (GameObject) GameObject.Instantiate(game.unknownPrefab);
			break;
		default: // normal
			pieceGO = (GameObject) GameObject.Instantiate(game.piecePrefab);
			pieceGO.renderer.material = game.pieceMaterials[(int)p.colorPiece];
			break;
		}
		
		
		// The Piece and its PieceGraphics are linked both ways before the object is parented under
		// the next-piece slot.
		PieceGraphics pg = pieceGO.GetComponent<PieceGraphics>();
		p.graphics = pg;
		pg.piece = p;
		
		pg.transform.parent = game.nextPieceTransform;

		return p;
	}
	
    public float GetKarmaTutorialSpeed()
    {
        // Linear in karmaSpeed: 5 gives 0.02, and the default of 0 gives 0.
        return 0.004f * karmaSpeed;
    }
	
	// create pieces and insert them into the buffer
	public virtual void FillPieceBuffer()
	{
		// pieces are generated in order to have the expected amount of each type
		
		Piece p;
		
		// Each special type gets ceil(length × rate) pieces, so any nonzero rate yields at least
		// one. With the defaults and 120 pieces, diamonds, bombs, rockets and unknowns get 0.96 →
		// 1 each, angry pieces 4.8 → 5, and detonators 19.2 → 20.
		int nDiamonds = Mathf.CeilToInt(this.pieceBufferLenght * this.diamondRate);
		
		for(int i=0 ; i<nDiamonds ; i++)
		{
			p = new Piece();
			p.pieceType = Piece.PieceType.DIAMOND;
			
			pieceBuffer.AddLast(p);
		}
		
		
		int nAngryPieces = Mathf.CeilToInt(this.pieceBufferLenght * this.angryRate);
		for(int i=0 ; i<nAngryPieces ; i++)
		{
			p = new Piece();
			p.pieceType = Piece.PieceType.ANGRY;
			
			pieceBuffer.AddLast(p);
		}
		
		
		int nBombPieces = Mathf.CeilToInt(this.pieceBufferLenght * this.bombRate);
		for(int i=0 ; i<nBombPieces ; i++)
		{
			p = new Piece();
			p.pieceType = Piece.PieceType.BOMB;
			pieceBuffer.AddLast(p);
		}
		
		
		int nDetonatorPieces = Mathf.CeilToInt(this.pieceBufferLenght * this.detonatorRate);
		
		for(int i=0 ; i<nDetonatorPieces ; i++)
		{
			p = new Piece();
			p.pieceType = Piece.PieceType.DETONATOR;
			// Detonators and normal pieces share the rotating color index, which cycles through
			// the first numberOfColors entries of game.pieceColors. With a single color the index
			// is not advanced.
			p.colorPiece = game.pieceColors[lastPieceColor];
			if(this.numberOfColors != 1)
			{
			lastPieceColor = ( lastPieceColor + 1 ) % numberOfColors;
			}
			
			pieceBuffer.AddLast(p);
		}
		
		
		
		
		int nRocketPieces = Mathf.CeilToInt(this.pieceBufferLenght * this.rocketRate);
		for(int i=0 ; i<nRocketPieces ; i++)
		{
			p = new Piece();
			p.pieceType = Piece.PieceType.ROCKET;
			
			pieceBuffer.AddLast(p);
		}
		
		int nUnknownPieces = Mathf.CeilToInt(this.pieceBufferLenght * this.unknownRate);
		for(int i=0 ; i<nUnknownPieces ; i++)
		{
			p = new Piece();
			p.pieceType = Piece.PieceType.UNKNOWN;
			
			pieceBuffer.AddLast(p);
		}
		
		
		// Normal pieces fill the remaining slots: with the defaults, 120 − 1 − 5 − 1 − 1 − 20 − 1
		// = 91.
		int nNormalPieces = pieceBufferLenght - nDiamonds - nAngryPieces - nBombPieces - nRocketPieces - nDetonatorPieces - nUnknownPieces;
		for(int i=0 ; i<nNormalPieces ; i++)
		{
			// generate pieces in circular order
			p = new Piece();
			p.pieceType = Piece.PieceType.NORMAL;
			p.colorPiece = game.pieceColors[lastPieceColor];
			if(this.numberOfColors != 1)
			{
			lastPieceColor = ( lastPieceColor + 1 ) % numberOfColors;
			}
			
			pieceBuffer.AddLast(p);
		}
		fillBufferCount++;
	}
	
	protected int rotatingCount = 0;
	protected int moveLeftCount = 0;
	protected int moveRightCount = 0;
	protected bool goDown = false;
	public bool rotatingPiece = false;
	public UserInput tutorialInput = UserInput.NONE;
	/// <summary>
	/// Each call consumes one step. Rotation and horizontal moves are counters decremented once per
	/// call, and left moves are used up before right ones. goDown is a flag rather than a counter,
	/// so it stays in effect until something clears it.
	/// </summary>
	public virtual void UpdateInput()
	{
		if(rotatingCount > 0)
		{
			rotatingPiece = true;
			rotatingCount--;
		}
		else
			rotatingPiece = false;
		
		//user input
		if(moveLeftCount > 0)
		{
			tutorialInput = UserInput.LEFT;
			moveLeftCount--;
		}
		else if(moveRightCount > 0)
		{
			tutorialInput = UserInput.RIGHT;
			moveRightCount--;
		}
		else if(goDown)
		{
			tutorialInput = UserInput.DOWN;
		}
		else
		{
			tutorialInput = UserInput.NONE;
		}
	}


	
}
