/*
 * Finds explosion groups on the shared Grid. Starting from detonator pieces, it grows
 * breadth-first trees of orthogonally adjacent pieces that share the detonator's color and are
 * normal or detonator pieces. GetExplosionTrees uses one visited array for every root, so a cell
 * claimed by one tree is not expanded by another, and it returns only roots that gained children.
 * AddAngryPieces walks finished trees level by level and attaches neighbouring angry pieces as
 * extra children. Both methods recurse once per tree level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuyoRules
{

    public static IEnumerable<TreeNode> GetExplosionTrees(params Piece[] detonators)
    {
        return GetExplosionTrees(new List<Piece>(detonators));
    }

    protected static bool[,] BuildVisitedArray()
    {
        // Indexed [x, y] to match Grid coordinates; a new bool array is already all false, so the
        // loops only make that explicit.
        bool[,] visited = new bool[Grid.instance.width, Grid.instance.height];
        for (int y = 0; y < Grid.instance.height; y++)
        {
            for (int x = 0; x < Grid.instance.width; x++)
            {
                visited[x, y] = false;
            }
        }

        return visited;
    }

    public static IEnumerable<TreeNode> GetExplosionTrees(IEnumerable<Piece> detonators)
    {
        bool[,] visited = BuildVisitedArray();

        LinkedList<TreeNode> currentNodeList = new LinkedList<TreeNode>();
        foreach (Piece p in detonators)
        {
            currentNodeList.AddLast(new TreeNode(p));
        }
        // All roots form the first level and expand in list order, so an earlier detonator's group
        // claims cells before a later one can reach them.
        BuildExplosionTree(visited, currentNodeList);

        LinkedList<TreeNode> result = new LinkedList<TreeNode>();
        foreach (TreeNode node in currentNodeList)
        {
            // Detonators with no matching neighbour, or whose own cell was already claimed, are
            // dropped from the result.
            if (node.children.Count > 0)
            {
                result.AddLast(node);
            }
        }

        return result;
    }

    private static void BuildExplosionTree(bool[,] visited, LinkedList<TreeNode> currentNodeList)
    {
        LinkedList<TreeNode> nextNodeList = new LinkedList<TreeNode>();

        foreach (TreeNode node in currentNodeList)
        {
            Piece currentPiece = (Piece)node.data;
            int currentX = currentPiece.gridX;
            int currentY = currentPiece.gridY;
            // Cells are marked visited only when their node is expanded, not when it is queued. A
            // piece queued twice in one level is therefore expanded once, and the later copy stays
            // a leaf.
            if (visited[currentX, currentY])
                continue;

            for (int y = 0; y < currentPiece.sizeY; ++y)
            {
                for (int x = 0; x < currentPiece.sizeX; ++x)
                {
                    // The whole footprint of a multi-cell piece is marked, using its grid origin
                    // and its sizeX by sizeY extent.
                    visited[currentX + x, currentY + y] = true;
                }
            }

            if (currentPiece != null)
            {
                int currentSizeX = currentPiece.sizeX;
                int currentSizeY = currentPiece.sizeY;
                Piece.ColorPiece color = currentPiece.colorPiece;

                // Scans every cell bordering the footprint on all four sides, skipping grid edges.
                // For a 2×1 piece at (3,5), that is (2,5) and (5,5) at the sides, plus (3,4),
                // (4,4), (3,6) and (4,6).
                for (int y = 0; y < currentSizeY; ++y)
                {
                    if (currentX > 0)
                        ProcessPiece(visited, currentX - 1, currentY + y, node, nextNodeList, color);
                    if (currentX + currentSizeX < Grid.instance.width)
                        ProcessPiece(visited, currentX + currentSizeX, currentY + y, node, nextNodeList, color);
                }
                for (int x = 0; x < currentSizeX; ++x)
                {
                    if (currentY > 0)
                        ProcessPiece(visited, currentX + x, currentY - 1, node, nextNodeList, color);
                    if (currentY + currentSizeY < Grid.instance.height)
                        ProcessPiece(visited, currentX + x, currentY + currentSizeY, node, nextNodeList, color);
                }
            }
        }

        if (nextNodeList.Count > 0)
        {
            BuildExplosionTree(visited, nextNodeList);
        }
    }

    private static void ProcessPiece(bool[,] visited, int currentX, int currentY, TreeNode currentNode, LinkedList<TreeNode> nextNodeList, Piece.ColorPiece color)
    {
        if (visited[currentX, currentY])
            return;

        Piece candidate = Grid.instance.GetPiece(currentX, currentY);
        // A neighbour joins only if it has the same color and is a normal or detonator piece; any
        // special piece breaks the chain.
        if (candidate != null
            && candidate.colorPiece == color
            && (candidate.pieceType == Piece.PieceType.NORMAL || candidate.pieceType == Piece.PieceType.DETONATOR))
        {
            TreeNode evaluatedNode = new TreeNode(candidate);
            currentNode.children.Add(evaluatedNode);
            nextNodeList.AddLast(evaluatedNode);
        }
    }

    public static void AddAngryPieces(LinkedList<TreeNode> currentNodeList)
    {
        bool[,] visited = BuildVisitedArray();
        AddAngryPieces(currentNodeList, visited);
    }

    /// <summary>
    /// Uses its own visited array, so tree pieces are not pre-marked. Every occupied neighbour is
    /// marked as it is checked, which means each bordering piece is examined once per walk.
    /// </summary>
    public static void AddAngryPieces(LinkedList<TreeNode> currentNodeList, bool[,] visited)
    {
        LinkedList<TreeNode> nextNodeList = new LinkedList<TreeNode>();

        foreach (TreeNode node in currentNodeList)
        {
            Piece currentPiece = (Piece)node.data;
            int currentX = currentPiece.gridX;
            int currentY = currentPiece.gridY;
            int currentSizeX = currentPiece.sizeX;
            int currentSizeY = currentPiece.sizeY;

            for (int y = 0; y < currentSizeY; ++y)
            {
                if (currentX > 0)
                    CheckAngryPiece(currentX - 1, currentY + y, node, visited);
                if (currentX + currentSizeX < Grid.instance.width)
                    CheckAngryPiece(currentX + currentSizeX, currentY + y, node, visited);
            }
            for (int x = 0; x < currentSizeX; ++x)
            {
                if (currentY > 0)
                    CheckAngryPiece(currentX + x, currentY - 1, node, visited);
                if (currentY + currentSizeY < Grid.instance.height)
                    CheckAngryPiece(currentX + x, currentY + currentSizeY, node, visited);
            }

            // Angry pieces added just above are already in node.children, so they are queued too.
            // Their own neighbours then get scanned, which collects chains of adjacent angry
            // pieces.
            foreach (TreeNode n in node.children)
            {
                nextNodeList.AddLast(n);
            }
        }

        if (nextNodeList.Count > 0)
        {
            AddAngryPieces(nextNodeList, visited);
        }

    }


    protected static void CheckAngryPiece(int currentX, int currentY, TreeNode root, bool[,] visited)
    {
        if (visited[currentX, currentY])
            return;

        Piece candidate = Grid.instance.GetPiece(currentX, currentY);
        if (candidate != null)
        {
            // Non-angry pieces are still marked visited, so they are not checked again from
            // another node.
            if (candidate.pieceType == Piece.PieceType.ANGRY)
            {
                root.children.Add(new TreeNode(candidate));
            }
            int tempX = candidate.gridX;
            int tempY = candidate.gridY;
            int tempWidth = candidate.sizeX;
            int tempHeight = candidate.sizeY;
            for (int y = 0; y < tempHeight; ++y)
            {
                for (int x = 0; x < tempWidth; ++x)
                {
                    visited[tempX + x, tempY + y] = true;
                }
            }
        }
    }

}
