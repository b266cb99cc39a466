/*
 * Finds rectangles of same-coloured NORMAL pieces on the grid and builds one new multi-cell Piece,
 * with its own graphics object, for each. GetComplexPieces clears the shared static list `pieces`,
 * then runs FindPiece for each shape from largest to smallest. Each rectangle found is recorded in
 * that list, so later, smaller searches skip cells already claimed. OnlyNewPieces then turns the
 * recorded rectangles into Piece objects, leaving out any that match an existing multi-cell piece
 * of the same size. Because the list is static and reused, each call starts from empty and
 * overwrites the previous result.
 */
using UnityEngine;
using System.Collections.Generic;

public class Clustering {
	/// <summary>
	/// A recorded rectangle: gridX/gridY is its lowest-x, lowest-y cell, sizeX/sizeY its extent,
	/// colorPiece the colour as an int.
	/// </summary>
	public struct ComPiece {
		public int gridX;
		public int gridY;
		public int sizeX;
		public int sizeY;
		public int colorPiece;
	}
	
	private static List<ComPiece> pieces = new List<ComPiece>();
	
	/// <summary>
	/// Larger shapes are searched first, so a 3x3 block of one colour is claimed once as 3x3 and
	/// its cells are then rejected by the 2x2 and smaller searches.
	/// </summary>
	public static List<Piece> GetComplexPieces() {
		pieces.Clear();
		FindPiece(3, 3);
		FindPiece(3, 2);
		FindPiece(2, 3);
		FindPiece(2, 2);
		FindPiece(3, 1);
		FindPiece(1, 3);
		return OnlyNewPieces();
	}
	
	private static void PieceControl(Piece piece, int xg, int yg, int sizeX, int sizeY) {
		if (AllPiecesValid(piece, sizeX, sizeY, xg, yg)) {
			ComplexPieceFound(piece, sizeX, sizeY, xg, yg);
		}
	}
	
	private static bool PieceColorControl(Piece piece1, Piece piece2) {
		return piece1.colorPiece == piece2.colorPiece;
	}
	
	/// <summary>
	/// The scan reports the rectangle by its highest-y cell, so the corner is moved down by ySize -
	/// 1, e.g. xg 2, yg 5, ySize 3 gives cell (2, 3), whose piece supplies the stored coordinates.
	/// </summary>
	private static void ComplexPieceFound(Piece piece, int xSize, int ySize, int xg, int yg) {
		Piece pieceAux = Grid.instance.GetPiece(xg, (yg - ySize) + 1);
		ComPiece item;

		item.colorPiece = (int)pieceAux.colorPiece;
		item.gridX = pieceAux.gridX;
		item.gridY = pieceAux.gridY;
		item.sizeX = xSize;
		item.sizeY = ySize;
		
		pieces.Add(item);
	}
	
	/// <summary>
	/// The `pieces` parameter hides the static ComPiece list, so the new Piece goes into the
	/// caller's list. Material offsets step by four per shape (4 for 1x3 up to 24 for 3x3), and the
	/// colour is added to the offset for that shape.
	/// </summary>
	private static void CreateComplexPiece(List<Piece> pieces, Piece piece, int xSize, int ySize) {
		int colorPiece = (int)piece.colorPiece;
		GameObject auxPiece = null;
		Piece p = new Piece(xSize, ySize);
		p.colorPiece = piece.colorPiece;
		p.setPosition(piece.gridX, piece.gridY);
		
		if ((xSize == 1) && (ySize == 3)) {
			auxPiece = (GameObject)GameObject.Instantiate(PuyoGame.instance.complexPiece1x3);
			auxPiece.renderer.material = PuyoGame.instance.pieceMaterials[colorPiece + 4];
		}
		else if ((xSize == 3) && (ySize == 1)) {
			auxPiece = (GameObject)GameObject.Instantiate(PuyoGame.instance.complexPiece3x1);
			auxPiece.renderer.material = PuyoGame.instance.pieceMaterials[colorPiece + 8];
		}
		else if ((xSize == 2) && (ySize == 2)) {
			auxPiece = (GameObject)GameObject.Instantiate(PuyoGame.instance.complexPiece2x2);
			auxPiece.renderer.material = PuyoGame.instance.pieceMaterials[colorPiece + 12];
		}
		else if ((xSize == 2) && (ySize == 3)) {
			auxPiece = (GameObject)GameObject.Instantiate(PuyoGame.instance.complexPiece2x3);
			auxPiece.renderer.material = PuyoGame.instance.pieceMaterials[colorPiece + 16];
		}
		else if ((xSize == 3) && (ySize == 2)) {
			auxPiece = (GameObject)GameObject.Instantiate(PuyoGame.instance.complexPiece3x2);
			auxPiece.renderer.material = PuyoGame.instance.pieceMaterials[colorPiece + 20];
		}
		else if ((xSize == 3) && (ySize == 3)) {
			auxPiece = (GameObject)GameObject.Instantiate(PuyoGame.instance.complexPiece3x3);
			auxPiece.renderer.material = PuyoGame.instance.pieceMaterials[colorPiece + 24];
		}

		PieceGraphics gr = auxPiece.GetComponent<PieceGraphics>();
		// The new graphics object is placed under the same parent as the source piece's graphics.
		gr.transform.parent = piece.graphics.transform.parent;
		gr.piece = p;
		
		p.graphics = gr;

		gr.Smile();
		gr.Boing();

		pieces.Add(p);
	}
	
	/// <summary>
	/// Bounds are half-open: a record at (1, 2) with size 2x3 covers x 1 to 2 and y 2 to 4.
	/// </summary>
	private static bool PlaceOccupied(int xPos, int yPos) {
		foreach (ComPiece item in pieces) {
			if ((xPos >= item.gridX) && (xPos < (item.gridX + item.sizeX))) {
				if ((yPos >= item.gridY) && (yPos < (item.gridY + item.sizeY))) {
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Checks the rectangle from (xg, yg - sizeY + 1) to (xg + sizeX - 1, yg). It fails if the
	/// rectangle leaves the grid, e.g. xg 4, sizeX 3 on a width of 6 gives xEnd 6, or if any cell
	/// is empty, not NORMAL, another colour or already claimed.
	/// </summary>
	private static bool AllPiecesValid(Piece piece, int sizeX, int sizeY, int xg, int yg) {
		int xBegin = xg;
		int yBegin = yg - (sizeY - 1);
		int xEnd = xg + (sizeX - 1);
		int yEnd = yg;

		if (xEnd > Grid.instance.width - 1 || yBegin < 0) {
			return false;
		}

		for (int y = yBegin; y <= yEnd; ++y) {
			for (int x = xBegin; x <= xEnd; ++x) {
				Piece auxPiece = null;

				if (Grid.instance.GetPiece(x, y) == null) {
					return false;
				}
				
				if (Grid.instance.GetPiece(x, y).pieceType != Piece.PieceType.NORMAL) {
					return false;
				}
				
				if(!PieceColorControl(piece, Grid.instance.GetPiece(x, y))) {
					return false;
				}
				
				// A multi-cell piece may be absorbed only if it lies wholly inside the rectangle;
				// one sticking out on any side rejects it.
				if(Grid.instance.GetPiece(x, y).GetPieceSize() > 1) {
					auxPiece = Grid.instance.GetPiece(x, y);
					if(auxPiece.gridX + auxPiece.sizeX - 1 > xEnd || 
					   auxPiece.gridY + auxPiece.sizeY - 1 > yEnd || 
					   auxPiece.gridY < yBegin || 
					   auxPiece.gridX < xBegin) 
					{
						return false;
					}
				}
				
				if (PlaceOccupied(x, y)) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// A rectangle whose corner already holds a multi-cell piece of exactly the same size is
	/// skipped, so an existing block found again is not rebuilt.
	/// </summary>
	private static List<Piece> OnlyNewPieces() {
		List<Piece> newPieces = new List<Piece>();
		
		if (pieces.Count == 0) return newPieces;
		
		foreach (ComPiece item in pieces) {
			if (Grid.instance.GetPiece(item.gridX, item.gridY).GetPieceSize() > 1) {
				Piece piece = Grid.instance.GetPiece(item.gridX, item.gridY);
				if ((piece.sizeX != item.sizeX) || (piece.sizeY != item.sizeY)) {
					CreateComplexPiece(newPieces, Grid.instance.GetPiece(item.gridX, item.gridY), item.sizeX, item.sizeY);
				}
			}
			else {
				CreateComplexPiece(newPieces, Grid.instance.GetPiece(item.gridX, item.gridY), item.sizeX, item.sizeY);
			}
		}
		return newPieces;
	}
	
	/// <summary>
	/// Rows are scanned from the top row down to sizeY - 1 and columns from 0 to width - sizeX, so
	/// the whole rectangle stays on the grid.
	/// </summary>
	private static void FindPiece(int sizeX, int sizeY) {
		int currentY = Grid.instance.height - 1;
		int auxxsize = sizeX - 1;
		int auxysize = sizeY - 1;

		for (; currentY >= auxysize; --currentY) {

			for (int currentX = 0; currentX < Grid.instance.width - auxxsize; ++currentX) {
				if (PlaceOccupied(currentX, currentY) == false) {
					Piece p = Grid.instance.GetPiece(currentX, currentY);
					if (p != null && p.pieceType == Piece.PieceType.NORMAL) {
						Piece p1 = Grid.instance.GetPiece(currentX + auxxsize, currentY - auxysize);
						if (p1 != null && PieceColorControl(p, p1)) {
							PieceControl(p, currentX, currentY, sizeX, sizeY);
						}
						PieceControl(p, currentX, currentY, sizeX, sizeY);
					}
				}
			}
		}
	}

}
