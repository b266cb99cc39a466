/*
 * Models a block on the shared Grid. It covers sizeX by sizeY cells from gridX, gridY, larger y
 * lies lower, and yStep tracks progress toward the next row. Remove and Occupy write the piece out
 * of or into every covered cell, while setPosition changes only the fields.
 */
using UnityEngine;

public class Piece {
	public enum ColorPiece {
		BLUE = 0,
		GREEN,
		RED,
		YELLOW
		
	};
	
	public enum PieceType {
		NORMAL = 0,
		ANGRY,
		DETONATOR,
		DIAMOND,
		BOMB,
        KARMA,
		ROCKET,
		UNKNOWN
	};
	
	public PieceType pieceType;
	public ColorPiece colorPiece;
	
	public int gridX = 0;
	public int gridY = 0;	//In grid coordinates
	public int yStep = 0;	//In Y_STEP coordinates
	public int sizeX;	//size in Grid coordinates
	public int sizeY;	//size in Grid coordinates

	[System.NonSerialized]
	public bool valid = true;

	public static int Y_STEPS = 16;

	public PieceGraphics graphics;

	public int karmaValue = 5;

	public Piece() {
		sizeX = 1;
		sizeY = 1;
		pieceType = PieceType.NORMAL;
	}
	
	public Piece(int sizeX, int sizeY) {
		this.sizeX = sizeX;
		this.sizeY = sizeY;
		pieceType = PieceType.NORMAL;
	}

	public virtual bool CanGoLeft(){
		// While yStep is above zero the piece overlaps the row below, so that row's cell on the
		// target side must be free too.
		return gridX > 0 &&
		Grid.instance.GetPiece(gridX-1, gridY) == null &&
		( yStep == 0 ||
		 Grid.instance.GetPiece(gridX-1, gridY+1) == null );
	}

	public virtual bool CanGoRight(){
		return gridX < Grid.instance.width-1 &&
			Grid.instance.GetPiece(gridX+1, gridY) == null &&
				( yStep == 0 ||
				 Grid.instance.GetPiece(gridX+1, gridY+1) == null );
	}

	public bool CanGoDown(){
		// The row under the piece, gridY+sizeY, must be a valid row: with height 12 and sizeY 1,
		// gridY 10 passes and gridY 11 stops. Mid-step the method returns true without testing
		// cells; at yStep 0 every cell under the piece must be empty.
		if( gridY+sizeY > Grid.instance.height-1)
			return false;
		if( yStep > 0 )
			return true;
		for( int i = 0; i < sizeX; ++i ){
			if( Grid.instance.GetPiece(gridX+i, gridY+sizeY) != null )
				return false;
		}
		return true;
	}

	public void GoLeft(){
		setPosition(gridX-1, gridY);
	}

	public void GoRight(){
		setPosition(gridX+1, gridY);
	}

	public void GoDown(){
		// Sixteen substeps make one row: yStep runs from 0 to 15, then the piece moves down a row
		// with yStep back at 0.
		if( yStep < Y_STEPS-1 ){
			setPosition(gridX, gridY, yStep+1);
		}
		else
			setPosition(gridX, gridY+1, 0);
	}

	public void setPosition(int gridX, int gridY){
		setPosition(gridX, gridY, this.yStep);
	}

	public void setPosition(int gridX, int gridY, int yStep){
		this.gridX = gridX;
		this.gridY = gridY;
		this.yStep = yStep;
	}

	public int GetBaseScore(){
		int score;

		int size = sizeX*sizeY;
		// Sizes 1, 4 and 6 match the 2^(size-1) rule, but size 9 gives 128 instead of 256. Sizes 2
		// and 3 fall through to the rule and give 2 and 4.
		switch( size ){
		case 1:
			score = 1;
			break;
		case 4:
			score = 8;
			break;
		case 6:
			score = 32;
			break;
		case 9:
			score = 128;
			break;
		default:
			score = (int)Mathf.Pow(2, size-1);
			break;
		}

		return score;
	}

	public int GetPieceSize(){
		return sizeX*sizeY;
	}

	public void Remove(){
		for( int i = 0; i < sizeX; ++i ){
			for( int j = 0; j < sizeY; ++j ){
				Grid.instance.SetPiece(null, gridX+i, gridY+j);
			}
		}

		valid = false;
	}

	public void Occupy(){
		for( int i = 0; i < sizeX; ++i ){
			for( int j = 0; j < sizeY; ++j ){
				Grid.instance.SetPiece(this, gridX+i, gridY+j);
			}
		}

		valid = true;
	}
	
	public Piece GetPointedPiece(){
		if( pieceType == PieceType.DIAMOND ){
			int x = gridX;
			int y = gridY+1;
			
			if( Grid.instance.IsValidPosition(x, y) ){
				return Grid.instance.GetPiece(x, y);
			}
		} 
		
		return null;
	}
}
