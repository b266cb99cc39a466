/*
 * Holds the board as a width by height array of pieces addressed [x, y]. It fills caller-supplied
 * lists with pieces by type, colour, neighbourhood or column. The latest Grid built becomes
 * Grid.instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid {
	public static Grid instance;

	public int width;
	public int height;

	private Piece[,] cells;

	public Grid(int width, int height){
		this.width = width;
		this.height = height;
		cells = new Piece[width, height];
		instance = this;
	}

	public Piece GetPiece(int x, int y){
		// There is no bounds check here, so out-of-range coordinates throw; callers test
		// IsValidPosition first.
		return cells[x, y];
	}

	public void SetPiece(Piece piece, int x, int y){
		cells[x, y] = piece;
	}

	public bool IsValidPosition(int x, int y){
		return x >= 0 && x < width && y >= 0 && y < height;
	}

	public void GetPieceOfType(List<Piece> pieces, Piece.PieceType type){
		for( int y = 0; y < height; ++y ){
			for( int x = 0; x < width; ++x ){
				if( cells[x, y] != null && cells[x, y].pieceType == type )
					AddOnce(pieces, cells[x, y]);
			}
		}
	}

	// Coloured pieces only: the other types keep the default colour.
	public void GetPiecesWithColor(List<Piece> pieces, Piece.ColorPiece color){
		for( int y = 0; y < height; ++y ){
			for( int x = 0; x < width; ++x ){
				Piece p = cells[x, y];
				if( p != null && p.colorPiece == color &&
				   ( p.pieceType == Piece.PieceType.NORMAL || p.pieceType == Piece.PieceType.DETONATOR ) )
					AddOnce(pieces, p);
			}
		}
	}

	public void GetAdjacentPieces(List<Piece> pieces, int x, int y){
		for( int j = y-1; j <= y+1; ++j ){
			for( int i = x-1; i <= x+1; ++i ){
				// This covers the 3x3 block around (x, y). It skips the piece at (x, y) itself, so
				// a piece covering several cells is not its own neighbour.
				if( IsValidPosition(i, j) && cells[i, j] != null && cells[i, j] != cells[x, y] )
					AddOnce(pieces, cells[i, j]);
			}
		}
	}

	public void GetColumnPieces(List<Piece> pieces, int x, int y){
		// This covers rows y+1 to height-1 of column x only.
		for( int j = y+1; j < height; ++j ){
			if( cells[x, j] != null )
				AddOnce(pieces, cells[x, j]);
		}
	}

	private static void AddOnce(List<Piece> pieces, Piece piece){
		// Each piece is added only once, so a piece filling several cells appears once. The list
		// is never cleared, so earlier entries stay.
		if( !pieces.Contains(piece) )
			pieces.Add(piece);
	}
}
