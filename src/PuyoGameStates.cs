/*
 * Defines the puzzle round's states, which hand control to each other through
 * game.SetCurrentState. Ready waits, then goes to Roulette; with no piece to change, Roulette
 * passes straight to Explode. Explode either finds nothing and returns to Play, or destroys pieces
 * one tree level at a time and then goes to Fall. When Play's falling pair locks, control goes to
 * Crates, then Fall, Cluster and Explode again, so chains loop until nothing explodes. An UNKNOWN
 * piece detours through Roulette, and Play's entry check can end in GameOver.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for states that react to pause input. It keeps a PuyoGame-typed reference beside the base
/// field, both set to the same object, and handles the pause touch and the MENU button each frame.
/// </summary>
public class PuyoGameState : GameState {
	
	protected PuyoGame game;
	
	public PuyoGameState(PuyoGame game) : base(game)
	{
		this.game = game;
	}
	
	public override void Update()
	{
		base.Update();
		
		if(Input.touchCount > 0)
		{
			Touch t = Input.touches[0];
			
			// Pause ⇒ ∀ state
			
			float h = Screen.height * (1-game.bannerHeight);
			
			// Touch y counts from the screen bottom, and h leaves out the banner fraction. Only a
			// touch above 86.5% of h and within the left 15% of the width pauses.
			if(t.position.y > h * 0.865f)
			{										
				if(t.position.x < Screen.width * 0.15f && !game.paused)
				{					
					game.Pause();
				}
			}
		}
		
		/**
		 * MENU button 
		 */
		if(CustomInput.GetButtonUp("MENU"))
		{
			// MENU toggles pause; in the tutorial, an unpaused press opens the tutorial menu
			// instead.
			if(!game.paused)
			{
				if(game.gameMode == PuyoGame.GameMode.TUTORIAL)
				{
					game.TutorilMenu();
				}
				else
				{
					game.Pause();	
				}
			}
			else
			{
				game.Resume();
			}
		}
	}
}

public class PuyoStateReady : PuyoGameState
{
	private float timer = 0;
	private float timeReady = 1.3f;
	public PuyoStateReady (PuyoGame game) : base (game) { }
	
	public override void EnterState ()
	{
		base.EnterState ();
		timer = 0;
		PuyoGame.instance.ShowReadyIcon();
		
		// The ready sound is skipped in the tutorial; game music restarts only in LeaveState.
		MusicManager.instance.Stop();
		if(game.gameMode != PuyoGame.GameMode.TUTORIAL) 
			AudioManager.instance.Play(game.readyAudio, Camera.mainCamera.transform);
	}
	
	public override void LeaveState ()
	{
		base.LeaveState ();
		PuyoGame.instance.HideReadyIcon();
		MusicManager.instance.PlayMusicGame();
	}
	
	public override void Update ()
	{
		base.Update ();
		timer += Time.deltaTime;
		
		if (timer >= timeReady)
		{
			game.SetCurrentState (game.stateRoulette);
		}
	}
}

/// <summary>
/// Each entry runs one Update that ticks every karma piece's counter and then always hands over to
/// Fall.
/// </summary>
public class PuyoStateCrates : GameState {
	
	public float karma = 0;
	public int lastTurn = -1;

	public PuyoStateCrates(PuyoGame game) : base(game) {}
	
	public void UpdateKarma(float newKarma)
	{
		// Karma stays within 0 to 1. For example, 0.95 plus 0.1 clamps to 1.0, which Update turns
		// into a karma line.
		karma = Mathf.Clamp01(karma + newKarma);
		((PuyoGame)game).karmaBar.currentSize = karma;
	}
	
	public override void Update() {
		
		base.Update();
		
		PuyoGame g = (PuyoGame)game;
		
		List<Piece> karmaPieces = new List<Piece>();
		
		Grid.instance.GetPieceOfType(karmaPieces, Piece.PieceType.KARMA);
		
		foreach(Piece p in karmaPieces)
		{
			int i = (int)p.colorPiece;
			p.karmaValue--;
			
			// A counter reaching 0 turns the piece NORMAL and swaps its graphic for a fresh prefab
			// in the piece's colour, parented to the grid.
			if(p.karmaValue <= 0)
			{
				p.pieceType = Piece.PieceType.NORMAL;
				GameObject.Destroy(p.graphics.gameObject);
				
				GameObject gTemp = (GameObject)GameObject.Instantiate( g.piecePrefab );
				gTemp.renderer.material = g.pieceMaterials[i];
				PieceGraphics p2 = gTemp.GetComponent<PieceGraphics>();
				p2.transform.parent = g.gridTransform;
				p.graphics = p2;
				p2.piece = p;
				p2.Invalidate();
			}
			else
			{
				p.graphics.renderer.material = g.karmaMaterials[i];
				// The counter is 1-based here, so a counter of 3 shows timerMaterials[2].
				p.graphics.number.renderer.material = g.timerMaterials[p.karmaValue-1];
			}
		}
		
		// Records how many times Play had been entered when this tick ran.
		lastTurn = g.statePlay.timesInThisState;
		
		// Full karma resets to 0 and generates a karma line before the fall.
		if(karma >= 1.0f)
		{
			karma = 0;
			PuyoGame.instance.generateKarmaLine();	
		}
		
		g.SetCurrentState(g.stateFall);
		
	}
};

/// <summary>
/// Works in two phases. The first Update after entry collects trees of pieces to destroy and raises
/// the combo counter. Later frames destroy one tree level every explodeStep seconds, queueing the
/// children for the next step.
/// </summary>
public class PuyoStateExplode : PuyoGameState {
	
	protected const float explodeStep = 0.1f;
	protected float timer = 0;
	
	protected int totalExplosionLength = 0;
	
	protected LinkedList<TreeNode> toDestroy = new LinkedList<TreeNode>();
	
	public bool hasToEvaluate = false;
	
	public PuyoStateExplode(PuyoGame game) : base (game) { }
	
	public override void EnterState ()
	{
		hasToEvaluate = true;
		timer = 0;
		totalExplosionLength = 0;
	}
	
	public override void LeaveState ()
	{
		toDestroy.Clear();
		
		GC.Collect();
	}
	
	public override void Update ()
	{
		base.Update ();
		
		if (hasToEvaluate)
		{
			bool hasToContinue = true;
			
			// Execute Unknown
			{
				List<Piece> unknownPieces = new List<Piece> ();
				Grid.instance.GetPieceOfType (unknownPieces, Piece.PieceType.UNKNOWN);
				
				// The first UNKNOWN piece is handed to Roulette and this Update returns. Roulette
				// comes back through EnterState, so evaluation starts over.
				foreach (Piece p in unknownPieces)
				{
					game.stateRoulette.toChange = p;
					
					game.SetCurrentState (game.stateRoulette);
					
					return;
				}
			}
			
			// Hamlet's punishment
			{
				List<Piece> diamonds = new List<Piece> ();
				Grid.instance.GetPieceOfType (diamonds, Piece.PieceType.DIAMOND);
				
				// If a diamond points at an ANGRY piece, every ANGRY piece goes with it; at a bomb
				// or diamond, nothing more goes; otherwise every piece of the pointed colour goes.
				// These are scored at once, and a diamond blocks the return to Play even when it
				// points at nothing.
				foreach (Piece p in diamonds)
				{
					TreeNode tree = new TreeNode(p);
					toDestroy.AddLast(tree);
					
					Piece pointed = p.GetPointedPiece();
					if(pointed != null)
					{
						List<Piece> pp = new List<Piece>();
						
						if(pointed.pieceType == Piece.PieceType.ANGRY)
						{
							Grid.instance.GetPieceOfType(pp, Piece.PieceType.ANGRY);
						}
						else if(pointed.pieceType != Piece.PieceType.BOMB && pointed.pieceType != Piece.PieceType.DIAMOND)
						{
							Grid.instance.GetPiecesWithColor(pp, pointed.colorPiece);
						}
						
						foreach(Piece pointedPiece in pp)
						{
							// Add score
							float multiplier = 1 + game.currentComboCounter * 0.5f;
							// Example: combo counter 2 gives multiplier 2.0, so a base score of 10
							// adds 20.
							int dscore = (int)(multiplier * pointedPiece.GetBaseScore());
							game.AddScore(dscore);
							
							TreeNode tnc = new TreeNode(pointedPiece);
							toDestroy.AddLast(tnc);
						}
					}
					
					hasToContinue = false;
				}
			}
			
			// Execute Detonators
			{
				List<Piece> detonators = new List<Piece> ();
				Grid.instance.GetPieceOfType (detonators, Piece.PieceType.DETONATOR);
				
				// Each detonator tree found blocks the return to Play.
				var detonatorTrees = PuyoRules.GetExplosionTrees(detonators);
				foreach (TreeNode detonatorTree in detonatorTrees)
				{
					toDestroy.AddLast (detonatorTree);
					hasToContinue = false;
				}
			}
			
			// Execute bombs
			{
				List<Piece> bombs = new List<Piece>();
				Grid.instance.GetPieceOfType(bombs, Piece.PieceType.BOMB);
				
				foreach (Piece bomb in bombs)
				{
					List<Piece> adjacentPieces = new List<Piece>();
					Grid.instance.GetAdjacentPieces(adjacentPieces, bomb.gridX, bomb.gridY);
					
					// A bomb's tree has one level of children, so the bomb goes in one step and
					// its adjacent pieces in the next.
					TreeNode treeBomb = new TreeNode(bomb);
					
					foreach (Piece adjacentPiece in adjacentPieces)
					{
						TreeNode dynamicNode = new TreeNode(adjacentPiece);
						treeBomb.children.Add(dynamicNode);
					}
					
					toDestroy.AddLast(treeBomb);
					hasToContinue = false;
				}
			}
			
			// Execute rockets
			{
				List<Piece> rockets = new List<Piece>();
				Grid.instance.GetPieceOfType(rockets, Piece.PieceType.ROCKET);
				
				foreach (Piece rocket in rockets)
				{
					List<Piece> columnPieces = new List<Piece>();
					Grid.instance.GetColumnPieces(columnPieces, rocket.gridX, rocket.gridY);
					
					TreeNode treeRocketRoot = new TreeNode(rocket);
					TreeNode currentTreeNode = treeRocketRoot;
					
					// Column pieces are nested one inside the other, so the rocket clears its
					// column one piece per explodeStep.
					foreach (Piece columnPiece in columnPieces)
					{
						TreeNode dynamicNode = new TreeNode(columnPiece);
						currentTreeNode.children.Add(dynamicNode);
						currentTreeNode = dynamicNode;
					}
					
					toDestroy.AddLast(treeRocketRoot);
					hasToContinue = false;
				}
			}

			// hasToContinue stays true only when no diamond, detonator tree, bomb or rocket was
			// found, which leaves toDestroy empty.
			if(hasToContinue)
			{
				game.SetCurrentState(game.statePlay);
				return;
			}
			
			PuyoRules.AddAngryPieces(toDestroy);
			
			foreach(TreeNode node in toDestroy)
			{
				// The HashSet counts a piece reached twice in one tree only once. A detonator tree
				// of size 6 or more adds size / 6 to the combo (13 adds 2), and every evaluation
				// adds 1 more below.
				HashSet<Piece> treePieces = new HashSet<Piece>();
				node.Traverse((object piece) => {
					treePieces.Add((Piece)piece);
				});
				
				int treeValue = 0;
				foreach(Piece p in treePieces)
				{
					treeValue += p.GetPieceSize();
				}
				
				totalExplosionLength += treeValue;
				
				if(treeValue >= 6 && ((Piece)node.data).pieceType == Piece.PieceType.DETONATOR)
				{
					game.currentComboCounter += treeValue / 6;
				}
				
			}
			game.currentComboCounter++;
			
			hasToEvaluate = false;
		}
		
		
		// Time is added after the loop, so the first step fires on a later frame. Each step
		// destroys the whole current level and makes the collected children the next level.
		while (timer >= explodeStep)
		{
			if (toDestroy.Count > 0)
			{
				LinkedList<TreeNode> toDestroyNext = new LinkedList<TreeNode>();
				
				foreach (TreeNode node in toDestroy)
				{
					Piece p = (Piece)node.data;
					
					// Children are queued even from pieces already removed, so a tree keeps
					// spreading past them.
					foreach(TreeNode child in node.children)
					{
						toDestroyNext.AddLast(child);
					}
					
					// Only remove pieces that aren't already removed.
					if(p.valid)
					{
						int pieceSize = p.GetPieceSize();
						
						game.AddExplosionsCount(pieceSize);
						
						// Add score
						float multiplier1 = 1 + totalExplosionLength * 0.05f;
						float multiplier2 = 1 + game.currentComboCounter * 0.5f;
						// Example: totalExplosionLength 20 gives 2.0 and combo 1 gives 1.5, so a
						// base score of 10 adds 30.
						int dscore = (int)(multiplier1 * multiplier2 * p.GetBaseScore());
						game.AddScore(dscore);
						
						p.graphics.Explode();
						p.Remove();					
					}
				}
				
				toDestroy = toDestroyNext;
			}
			else
			{
				// With no levels left, the combo is celebrated and Fall runs, which leads back
				// through Cluster to a fresh Explode.
				game.Exult(game.currentComboCounter);
				game.SetCurrentState(game.stateFall);	
				return;
			}
			timer -= explodeStep;
		}
		
		timer += Time.deltaTime;
	}
}

public class PuyoStatePlay : PuyoGameState {
	
	/// <summary>
	/// Counts entries into Play; Crates copies it into lastTurn.
	/// </summary>
	public int timesInThisState = 0;
	
	private float downTimer = 0;
	private float accumulator = 0;
	
	public PuyoStatePlay(PuyoGame game) : base(game) { }
	
	public override void EnterState ()
	{
		base.EnterState ();
		
		// Each entry takes the next pair, resets the combo and shows both trails at size 0. A
		// piece in row 0 or 1 then switches to GameOver, which runs LeaveState and hides the
		// trails again.
		game.nextPieces();
		game.currentComboCounter = 0;
		
		downTimer = 0;
		
		timesInThisState++;
		
		// Enable scia
		game.scia.gameObject.active = true;
		game.scia.currentSize = 0;
		game.scia.Update();
		
		game.scia2.gameObject.active = true;
		game.scia2.currentSize = 0;
		game.scia2.Update();
		
		/*
		 * Game over condition
		 */
		 for(int i=0;i<2;++i)
		 {
			for(int j=0;j<Grid.instance.width;++j)
			{
				if(Grid.instance.GetPiece(j,i) != null)
				{
					game.SetCurrentState(game.stateGameOver);
					return;
				}
			}	 
		 }
	}
	
	public override void LeaveState ()
	{
		base.LeaveState ();
		
		// Disable scia
		game.scia.gameObject.active = false;
		game.scia.currentSize = 0;
		game.scia.Update();
		
		game.scia2.gameObject.active = false;
		game.scia2.currentSize = 0;
		game.scia2.Update();
	}
	
	public override void Update ()
	{
		base.Update();
		
		if (game.paused) return;
		
		if(game.currentLevel.updateKarmaOn)
		{
			// Karma speed rises linearly with level, from MIN_KARMA_SPEED at 0 to MAX_KARMA_SPEED
			// at MAX_LEVEL; the tutorial uses the level's own rate instead.
			float speed = ((float)game.GetLevel() / PuyoGame.MAX_LEVEL) * (PuyoGame.MAX_KARMA_SPEED - PuyoGame.MIN_KARMA_SPEED) + PuyoGame.MIN_KARMA_SPEED;
			
			if(game.gameMode == PuyoGame.GameMode.TUTORIAL)
			{
				game.stateCrates.UpdateKarma(Time.deltaTime * game.currentLevel.GetKarmaTutorialSpeed());
			}
			else
			{
				game.stateCrates.UpdateKarma(Time.deltaTime * speed);
			}
		}
		
		accumulator += Time.deltaTime;
		// Resetting past one second discards the backlog, so a long frame cannot queue many fall
		// steps.
		if(accumulator > 1.0f)
		{
			accumulator = 0;
		}
		
		Piece p1 = game.pivotPiece;
		Piece p2 = game.rotatingPiece;
		
		p2.graphics.SetPivot(p1);
		
		// Fall time is reset each frame. DOWN lowers it to at most 0.0035 seconds and aims the
		// trails at full size.
		game.currentFallTime = game.desiredFallTime;
		
		float scialerpSpeed = 0.0f;
		
		UserInput input;
		
		if(game.gameMode == PuyoGame.GameMode.TUTORIAL)
		{
			game.currentLevel.UpdateInput();
			
			input = game.currentLevel.tutorialInput;

			if(game.currentLevel.rotatingPiece)
			{
				RotatePieces();
			}
		}
		else
		{
			input = UserInputManager.UpdateInput();
			
			if(UserInputManager.rotateButtonJP)
			{
				RotatePieces();
			}
		}
		
		switch(input)
		{
			case UserInput.LEFT:
				// The pair moves sideways only if both pieces can.
				if(p1.CanGoLeft() && p2.CanGoLeft())
				{
					p1.GoLeft();
					p2.GoLeft();
				}
			break;
			
			case UserInput.RIGHT:
				if(p1.CanGoRight() && p2.CanGoRight())
				{
					p1.GoRight();
					p2.GoRight();
				}
			break;
			
			case UserInput.DOWN:
				game.currentFallTime = Mathf.Min(0.0035f, game.desiredFallTime);
				scialerpSpeed = 1.0f;
			break;
		}
		
		// Each elapsed currentFallTime moves the pair one cell down. A blocked pair adds to
		// downTimer and locks after more than 0.5 seconds of blocked steps, or at once while DOWN
		// is held.
		while (accumulator > game.currentFallTime)
		{
			accumulator -= game.currentFallTime;
			
			if(p1.CanGoDown() && p2.CanGoDown())
			{
				p1.GoDown();
				p2.GoDown();
				
				downTimer = 0;
			}
			else
			{
				downTimer += game.currentFallTime;
				
				if(downTimer > 0.5f || input == UserInput.DOWN)
				{
					p2.graphics.SetPivot(null);
					
					// Locking writes both pieces into the grid and switches to Crates before the
					// landing effects. The return then skips the trail update, because LeaveState
					// has just hidden the trails.
					Grid.instance.SetPiece(p1, p1.gridX, p1.gridY);
					Grid.instance.SetPiece(p2, p2.gridX, p2.gridY);
					
					game.SetCurrentState(game.stateCrates);
					
					p1.graphics.Fall();
					// A piece that rests bounces and makes every piece in its explosion trees
					// smile; only the first piece plays the stacked sound.
					if(p1.CanGoDown() == false)
					{
						p1.graphics.Boing();
						var explosionTrees = PuyoRules.GetExplosionTrees(new Piece[] {p1});
						foreach(TreeNode tree in explosionTrees)
						{
							tree.Traverse((object pi) => { ((Piece)pi).graphics.Smile (); });
						}
						
						AudioManager.instance.Play(game.stackedAudio[UnityEngine.Random.Range(0, game.stackedAudio.Length)], Camera.mainCamera.transform);
					}
					
					p2.graphics.Fall();
					if(p2.CanGoDown() == false)
					{
						p2.graphics.Boing();
						var explosionTrees = PuyoRules.GetExplosionTrees(new Piece[] {p2});
						foreach(TreeNode tree in explosionTrees)
						{
							tree.Traverse((object pi) => { ((Piece)pi).graphics.Smile (); });
						}
					}
					
					return;
				}	
			}		
		}
		
		
		/*
		 * Scia.
		 */
		
		game.sciaContainer.transform.position = game.pivotPiece.graphics.transform.position + Vector3.down * game.pivotPiece.graphics.transform.localScale.y * 0.5f;
		
		// Trail size eases toward 1 while DOWN is held and toward 0 otherwise. Each container sits
		// half a piece height below its piece and takes that piece's width.
		game.scia.currentSize = Mathf.Lerp(game.scia.currentSize, scialerpSpeed, 3.0f * Time.deltaTime);
		
		Vector3 scia1Scale = game.sciaContainer.transform.localScale;
		scia1Scale.x = game.pivotPiece.graphics.transform.localScale.x;
		game.sciaContainer.transform.localScale = scia1Scale;
		
		game.sciaContainer2.transform.position = game.rotatingPiece.graphics.transform.position + Vector3.down * game.rotatingPiece.graphics.transform.localScale.y * 0.5f;
		game.scia2.currentSize = Mathf.Lerp(game.scia2.currentSize, scialerpSpeed, 3.0f * Time.deltaTime);
		
		Vector3 scia2Scale = game.sciaContainer2.transform.localScale;
		scia2Scale.x = game.rotatingPiece.graphics.transform.localScale.x;
		game.sciaContainer2.transform.localScale = scia2Scale;
	}
	
	/// <summary>
	/// Turns the rotating piece a quarter turn about the pivot by moving it to offset (dispY,
	/// dispX). For example, a piece at (x+1, y) moves to (x, y+1), and one at (x, y+1) moves to
	/// (x-1, y).
	/// </summary>
	protected void RotatePieces()
	{
		Piece p1 = game.pivotPiece;
		Piece p2 = game.rotatingPiece;
 
		int p1x = p1.gridX;
		int p2x = p2.gridX;
		int p1y = p1.gridY;
		int p2y = p2.gridY;
		
		int dispY = p1y - p2y;
		int dispX = p2x - p1x;
		
		// Kicks
		bool okToRotate = false;
		// The target must lie inside the grid and the two checked cells must be empty. When
		// p1.yStep is positive, the result is replaced by checks that also look one or two rows
		// further.
		if(p1x+dispY >= 0 && p1x+dispY < Grid.instance.width && p1y+dispX >= 0 && p1y+dispX < Grid.instance.height)
		{
			okToRotate = Grid.instance.GetPiece(p2x + dispY, p2y + dispX) == null &&
				Grid.instance.GetPiece(p1x + dispY, p1y + dispX) == null;
			
			if(p1.yStep > 0)
			{
				if(dispX == 1)
				{
					okToRotate = p2y+2 < Grid.instance.height && Grid.instance.GetPiece(p2x, p2y + 2) == null && 
						Grid.instance.GetPiece(p1x, p1y + 2) == null;
				}
				else if(dispY == 1)
				{
					okToRotate = Grid.instance.GetPiece(p2x + 1, p2y) == null && Grid.instance.GetPiece(p1x + 1, p1y) == null && 
						Grid.instance.GetPiece(p1x + 1, p1y + 1) == null;
				}
				else if(dispY == -1)
				{
					okToRotate = Grid.instance.GetPiece(p2x - 1, p2y) == null && Grid.instance.GetPiece(p1x - 1, p1y) == null && 
						Grid.instance.GetPiece(p2x - 1, p2y + 1) == null;
				}
			}
		}
		
		// If the turn is blocked, a pair with dispY of -1 is kicked one column right, and one with
		// 1 one column left, before turning. If neither kick works, a pair in one column swaps its
		// pieces.
		if(okToRotate) { p2.setPosition(p1x + dispY, p1y + dispX); }
		else if ( dispY == -1 && p1.CanGoRight() && p2.CanGoRight() ) { p1.GoRight(); p2.setPosition(p1x + 1 + dispY, p1y + dispX); }
		else if ( dispY == 1 && p1.CanGoLeft() && p2.CanGoLeft() ) { p1.GoLeft(); p2.setPosition(p1x - 1 + dispY, p1y + dispX); }
		else if( dispX == 0 ) { p1.setPosition(p2.gridX, p2.gridY); p2.setPosition(p1x, p1y); }
	}
}

/// <summary>
/// Applies gravity in fixed 0.002-second steps, each scanning rows from height-1 down to 0 and
/// dropping each piece that can fall by one cell. fallingPieces stops a multi-cell piece from
/// moving twice in a step. A step that moves nothing switches to Cluster.
/// </summary>
public class PuyoStateFall : PuyoGameState {
	
	private float timer;
	
	public PuyoStateFall(PuyoGame game) : base (game) { }
	
	public override void EnterState ()
	{
		base.EnterState ();
		
		timer = 0;
	}
	
	public override void Update ()
	{	
		base.Update ();
		
		while(timer >= 0.002f)
		{
			bool changedPiece = false;
			
			List<Piece> fallingPieces = new List<Piece>();
			
			for (int i = Grid.instance.height - 1; i >= 0; i--)
			{
				for (int j = 0; j < Grid.instance.width; j++)
				{
					Piece piece = Grid.instance.GetPiece (j, i);
					if (piece != null)
					{
						if(piece.CanGoDown() && fallingPieces.Contains(piece) == false)
                        {
							fallingPieces.Add(piece);
							
							// Remove, move, then Occupy keeps the grid cells in step with the
							// piece's new position.
							piece.Remove();
							piece.GoDown();
							piece.Occupy();
							changedPiece = true;
							piece.graphics.Fall();
							
							if (piece.CanGoDown() == false)
							{
								piece.graphics.Boing();
								var explosionTrees = PuyoRules.GetExplosionTrees(new Piece[] {piece});
								foreach(TreeNode tree in explosionTrees)
								{
									tree.Traverse((object pi) => { ((Piece)pi).graphics.Smile (); });
								}
							}
                        }
					}
				}
			}
			
			if (!changedPiece)
			{
				game.SetCurrentState (game.stateCluster);
			}
			
			timer -= 0.002f;
		}
		timer += Time.deltaTime;
	}
}

/// <summary>
/// Each complex piece from Clustering takes over its sizeX by sizeY cells from its grid origin.
/// Pieces found there are removed and play their cluster animation, and control always passes to
/// Explode.
/// </summary>
public class PuyoStateCluster : GameState {
	
	public PuyoStateCluster (PuyoGame game) : base (game) { }
	
	public override void Update ()
	{
		base.Update();
		
		List<Piece> complexPieces = Clustering.GetComplexPieces();
		
		if (complexPieces.Count > 0)
		{
			SetComplexPicesOnGrid (complexPieces);
		}
		
		game.SetCurrentState(((PuyoGame)game).stateExplode);
	}
	
	private void SetComplexPicesOnGrid (List<Piece> complexPieces)
	{	
		foreach (Piece p in complexPieces)
		{
			// Remove colorblind references to reset pieces.
			
			for(int j=0;j<p.sizeY; ++j)
				for(int i=0;i<p.sizeX; ++i)
			{
				Piece piece = Grid.instance.GetPiece(p.gridX + i, p.gridY + j);
				if(piece != null)
				{
					piece.Remove();
					piece.graphics.Cluster();
				}
				Grid.instance.SetPiece(p, p.gridX + i, p.gridY + j);
			}
		}
	}
}

/// <summary>
/// Shows the game-over icon and pauses music. Any touch start, key release or left click then ends
/// the round, through NewRecord when the score is a record and through GameOver otherwise.
/// </summary>
public class PuyoStateGameOver : PuyoGameState
{
	public PuyoStateGameOver(PuyoGame game) : base (game) { }
	
	public override void EnterState ()
	{
		base.EnterState ();
		PuyoGame.instance.ShowGameOverIcon();
		
		MusicManager.instance.Pause();
	}
	
	public override void LeaveState ()
	{
		base.LeaveState ();
		PuyoGame.instance.HideGameOverIcon();
	}
	
	public override void Update ()
	{
		base.Update ();
		
		if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || CustomInput.IsAnyKeyUp() || Input.GetMouseButtonDown(0))
		{
			if(PlayerData.IsScoreRecord(game.GetScore()))
			{
				game.NewRecord ();
			}
			else
			{
				game.GameOver ();	
			}
		}
	}
}

/// <summary>
/// Turns toChange into a randomly chosen special piece. The wheel spins until input arrives after
/// half a second, or until 5 seconds pass, and then the middle slot is picked. After 3 more seconds
/// of easing, a new piece of that type replaces toChange.
/// </summary>
public class PuyoStateRoulette : PuyoGameState
{
	private Piece.PieceType currentChoice = Piece.PieceType.ANGRY;
	
	private Piece.PieceType[] choices = new Piece.PieceType[10];
	
	private int choicesPosition = 0;
	
	private bool timeoutStarted = false;
	private float timeout;
	
	private float rouletteOffset = 0;
	private float destOffset = 0;
	
	private readonly float diamondRate = 0.1f;
	private readonly float rocketRate = 0.2f;
	private readonly float bombRate = 0.3f;
	private readonly float angryRate = 0.4f;
	
	public Piece toChange;
	
	public PuyoStateRoulette(PuyoGame game) : base (game)
	{
		// Each type fills a block of slots in the order diamond, rocket, bomb, angry, sized as the
		// ceiling of its rate times the array length.
		int diamondChoices = Mathf.CeilToInt(choices.Length * diamondRate);
		int rocketChoices = Mathf.CeilToInt(choices.Length * rocketRate);
		int bombChoices = Mathf.CeilToInt(choices.Length * bombRate);
		int angryChoices = Mathf.CeilToInt(choices.Length * angryRate);
		
		int i = 0;
		for(int j=0; j<diamondChoices;++j)
		{
			choices[i++] = Piece.PieceType.DIAMOND;
		}
		
		for(int j=0; j<rocketChoices;++j)
		{
			choices[i++] = Piece.PieceType.ROCKET;
		}
		
		for(int j=0; j<bombChoices;++j)
		{
			choices[i++] = Piece.PieceType.BOMB;
		}
		
		for(int j=0; j<angryChoices;++j)
		{
			choices[i++] = Piece.PieceType.ANGRY;
		}
	}
	
	public override void EnterState ()
	{
		base.EnterState ();
		
		// Entered with no piece to change, the roulette passes straight to Explode.
		if(toChange == null)
		{
			game.SetCurrentState(game.stateExplode);
			return;
		}
		
		// 100 swaps, each pairing slot i modulo the length with a random slot, shuffle the
		// choices.
		for(int i=0;i<100;++i)
		{
			int rndIdx = UnityEngine.Random.Range(0, choices.Length);
			Piece.PieceType temp = choices[i%choices.Length];
			choices[i%choices.Length] = choices[rndIdx];
			choices[rndIdx] = temp;	
		}
		
		int count = Roulette.instance.GetSlotsCount();
		
		// Visible slots are filled in reverse from the first choices, and choicesPosition
		// continues after them as new types scroll in.
		for(int i=0;i<count;++i)
		{
			Roulette.instance.SetSlotType(count - i - 1, choices[i]);
		}
		choicesPosition = count;
		
		
		Roulette.instance.gameObject.SetActiveRecursively(true);
		
		timeout = 3.0f;
		timeoutStarted = false;
	}
	
	public override void LeaveState ()
	{
		base.LeaveState ();
		Roulette.instance.gameObject.SetActiveRecursively(false);
		
		// If the roulette is left with toChange still set, that piece is just retyped. The timeout
		// path clears toChange first, so it skips this.
		if(toChange != null)
		{
			toChange.pieceType = currentChoice;
			toChange = null;
		}
	}
	
	public override void Update ()
	{
		base.Update ();
		
		UserInput input = UserInputManager.UpdateInput();
		if(!timeoutStarted && timeInThisState > 0.5f)
		{
			if(UserInputManager.rotateButtonJP || input != UserInput.NONE  || timeInThisState > 5.0)
			{
				// The choice is fixed here from the middle slot, and nothing below changes it.
				currentChoice = Roulette.instance.GetSlotType(Roulette.instance.GetSlotsCount() / 2);
				
				timeoutStarted = true;
				// The target lies about choices.Length slots plus a half ahead; offset 0.7 gives
				// 10.5. Each wrap below resets the offset and lowers the target by 1.
				destOffset = ((int)rouletteOffset + choices.Length) + 0.5f;
			}
		}
		
		if(timeoutStarted)
		{
			timeout -= Time.deltaTime;
			rouletteOffset = Mathf.Lerp(rouletteOffset, destOffset, 2.0f * Time.deltaTime);
			Roulette.instance.SetGlobalOffset(rouletteOffset);
			
		// Passing 1 shifts every slot one place, feeds the next choice into slot 0 and cycles
		// choicesPosition.
		if(rouletteOffset > 1)
		{
			rouletteOffset = 0;
			destOffset -= 1.0f;
			Roulette.instance.SetGlobalOffset(0);
					
			int slots = Roulette.instance.GetSlotsCount();
					
			for(int i=slots-1;i>=1;--i)
			{
					Roulette.instance.SetSlotType(i, Roulette.instance.GetSlotType(i-1));
			}
					
			Roulette.instance.SetSlotType(0, choices[choicesPosition]);
			choicesPosition = (choicesPosition + 1) % choices.Length;
		}
		}
		else
		{
			// Before a choice, the wheel spins at 4 slots per second.
			rouletteOffset += 4.0f * Time.deltaTime;
			Roulette.instance.SetGlobalOffset(rouletteOffset);
			
			if(rouletteOffset > 1)
			{
				rouletteOffset = 0;
				Roulette.instance.SetGlobalOffset(0);
				
				int slots = Roulette.instance.GetSlotsCount();
				
				for(int i=slots-1;i>=1;--i)
				{
					Roulette.instance.SetSlotType(i, Roulette.instance.GetSlotType(i-1));
				}
				
				Roulette.instance.SetSlotType(0, choices[choicesPosition]);
				choicesPosition = (choicesPosition + 1) % choices.Length;
			}
		}
		
		// timeout only runs down after a choice. The new piece takes toChange's cell and graphic
		// parent, the old graphic explodes, and toChange is cleared before Explode re-evaluates.
		if(timeout <= 0.0f)
		{
			
			GameObject gTemp = game.InstantiatePieceObject(currentChoice, 0);
			Piece p = new Piece();
			p.pieceType = currentChoice;
			p.setPosition(toChange.gridX, toChange.gridY);
			
			PieceGraphics pg = gTemp.GetComponent<PieceGraphics>();
			pg.piece = p;
			pg.transform.parent = toChange.graphics.transform.parent;
			p.graphics = pg;
			
			toChange.graphics.Explode();
			
			toChange.Remove();
			p.Occupy();
			
			toChange = null;
			game.SetCurrentState(game.stateExplode);
		}
	}
}
