/*
 * Builds and keeps up a world made of N×N squares around the view. The constructor puts a center
 * square over the given point and, outside OneNode mode, fills its 3×3 neighbourhood. UpdateAround
 * adds any missing neighbours, seeds each one from its grid coordinates and calls Fill to place
 * AbstractNodes in it. Update despawns squares far from the frame center. SqrGrid is sorted again
 * after each change, so it stays ordered by y and then by x.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class Grid
{
    /// <summary>
    /// Side length of every square in world units. It is read when squares and the offset table
    /// below are built, so it must be set before any Grid is created.
    /// </summary>
    public static int N;

    public List<Square> SqrGrid;
    public List<Square> BoundsSquares;


    /// <summary>
    /// Offsets to the neighbour on the left or below, to the same position, and to the neighbour on
    /// the right or above.
    /// </summary>
    private readonly int[] _n = {-N, 0, N};

    /// <summary>
    /// Scratch lists shared by every Fill call; Fill clears them before it uses them.
    /// </summary>
    private List<int> Xs = new List<int>(50);
    private List<int> Ys = new List<int>(100);

    private List<AbstractNode> newNodes = new List<AbstractNode>(50); 

    public Grid(float _x, float _y)
    {
        // Flooring moves the lower-left corner half a square down and to the left, so the given
        // point sits in the middle of the center square.
        var x = Mathf.FloorToInt(_x - N * 0.5F);
        var y = Mathf.FloorToInt(_y - N * 0.5F);

        SqrGrid = new List<Square>(50);
        BoundsSquares = new List<Square>(10);

        Square center = new Square(x, y, 0, 0);
        center.Init();
        SqrGrid.Add(center);

        if (GameSettings.CurrentMode != GameMode.OneNode)
        {
            UpdateAround(center,
                GameSettings.SqrLevels,
                GameSettings.SqrRandomRange,
                GameSettings.SqrEdgeMargin,
                GameSettings.NodeMinSize,
                GameSettings.NodeMaxSize);
        }
    }

    public void UpdateAround(Square center, int levels, int randomRange, int edgeMargin, int minimumSize, int maximumSize)
    {
        center.edge = false;
        // Walks the 3×3 block with i as the row and j as the column. The middle cell already
        // exists, so the lookup below skips it.
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
            {
                Square newSqr = new Square(center.x + _n[j], center.y + _n[i], center.GridX + j - 1, center.GridY + i - 1);
                if (GetSquareFromGridPosition(newSqr.GridX, newSqr.GridY) == null)
                {
                    // The seed comes only from the grid coordinates, so a square that is removed
                    // and later created again gets the same content.
                    var random = new System.Random(Game.GameRandomizer.GetTileSeed(newSqr.GridX, newSqr.GridY));
                    newSqr.Rand = random;
                    newSqr.Init();
                    Square bSqr = null;
                    // If a bounds square sits on the same grid cell, its bounds are despawned and
                    // it is taken out of BoundsSquares.
                    foreach (Square boundsSquare in BoundsSquares)
                    {
                        if (boundsSquare.GridX == newSqr.GridX && boundsSquare.GridY == newSqr.GridY)
                            bSqr = boundsSquare;
                    }
                    if (bSqr != null)
                    {
                        BoundsSquares[BoundsSquares.IndexOf(newSqr)].DespawnBounds();
                        BoundsSquares.Remove(bSqr);
                    }
                    SqrGrid.Add(newSqr);
                    Fill(newSqr, levels, randomRange, edgeMargin, minimumSize, maximumSize);
                }
            }
        SqrGrid.Sort();
    }

    /// <summary>
    /// The test is half-open, so a point on a square's right or top edge belongs to the next
    /// square.
    /// </summary>
    public Square CheckPosition(Vector2 pos)
    {
        foreach (Square sqr in SqrGrid)
        {
            if (sqr.x <= pos.x && sqr.x + Grid.N > pos.x)
                if (sqr.y <= pos.y && sqr.y + Grid.N > pos.y)
                    return sqr;		
		}
        return null;
    }

    public Square GetSquareFromGridPosition(int x, int y)
    {
        foreach (Square sqr in SqrGrid)
        {
            if (sqr.GridX == x && sqr.GridY == y)
                return sqr;
        }
        return null;
    }

    public void Update()
    {		
		List<Square> sqrs = new List<Square> ();
		// Collects squares more than 2N + 10 away from the rounded-up frame center on either axis,
		// then despawns and removes them afterwards, because SqrGrid cannot change inside its own
		// foreach.
		int range = Grid.N * 2 + 10;
        foreach (Square sqr in SqrGrid)
        {
            if(Mathf.Abs(sqr.y - Mathf.CeilToInt(Game.centerOfFrame.y)) > range)
                sqrs.Add(sqr);
            else if(Mathf.Abs(sqr.x - Mathf.CeilToInt(Game.centerOfFrame.x)) > range)
                sqrs.Add(sqr);
        }
        foreach(var s in sqrs)
        {
			s.Despawn ();
			SqrGrid.Remove(s);	
		}
		SqrGrid.Sort ();
    }


    public void Fill(Square sqr, int levels, int randomRange, int edgeMargin, int minimumSize, int maximumSize)
    {
        // A child Random drawn from the square's own Random. It sets the midpoints and the node
        // seeds, while sqr.Rand picks the Y pairing.
        var rand = new System.Random(sqr.Rand.Next());
        var xMax = sqr.x + N;
        var yMax = sqr.y + N;

        Xs.Clear();
        Ys.Clear();

        // Subdivision starts from the square's inner span, with edgeMargin taken off each side.
        Xs.Add(sqr.x + edgeMargin);
        Xs.Add(xMax - edgeMargin);
        Ys.Add(sqr.y + edgeMargin);
        Ys.Add(yMax - edgeMargin);

        // Each level inserts a jittered midpoint between each adjacent pair, then j++ steps past
        // it. The counts grow 2, 3, 5, 9, which is 2^levels + 1 values. For example, with a span
        // of 10..90 and randomRange 20, rangeX is 40 and the factor runs from 0.80 to 1.19, so
        // midX falls between 42 and 57.
        for (int i = 0; i < levels; i++)
        {
            for (int j = 0; j < Xs.Count - 1; j++)
            {
                var rangeX = Mathf.Abs(Xs[j + 1] - Xs[j]) * 0.5f;
                var midX = Xs[j] + Mathf.FloorToInt(rangeX * (((float)rand.Next(100 - randomRange, 100 + randomRange))/100));
                Xs.Insert(j + 1, midX);

                var rangeY = Mathf.Abs(Ys[j + 1] - Ys[j]) * 0.5f;
                var midY = Ys[j] + Mathf.FloorToInt(rangeY * (((float)rand.Next(100 - randomRange, 100 + randomRange))/100));
                Ys.Insert(j + 1, midY);

                j++;
            }
        }

        
        // Dropping both margin endpoints leaves 2^levels − 1 inner coordinates on each axis.
        Xs.RemoveAt(0); Xs.RemoveAt(Xs.Count - 1);
        Ys.RemoveAt(0); Ys.RemoveAt(Ys.Count - 1);

        newNodes.Clear();

        // Each X is paired with a Y taken out of this copy, so no Y entry is used twice.
        List<int> remainingYs = new List<int>(Ys);
        
        for (int i = 0; i < Xs.Count; i++)
        {
            var index = sqr.Rand.Next(remainingYs.Count - 1);
            var newNode = new AbstractNode(Xs[i], remainingYs[index], rand.Next());
            newNodes.Add(newNode);
            remainingYs.RemoveAt(index);
        }

        // A node's size starts as its gap to the square's edge. It is then cut down by the
        // distance to the previous and the next node in list order, less that node's size. The
        // next node's size is still 0 at this point.
        for (int i = 0; i < newNodes.Count; i++)
        { 
            var dToEdge = newNodes[i].DistanceToEdge(sqr, this);
            if (i - 1 != -1)
            {
                // The full distance is only computed when the x gap alone is below the current
                // limit.
                if (Mathf.Abs(newNodes[i].x - newNodes[i - 1].x) < dToEdge)
                {

                    var dTon = Mathf.FloorToInt((new Vector2(newNodes[i].x - newNodes[i - 1].x, newNodes[i].y - newNodes[i - 1].y).magnitude) - newNodes[i - 1].size);
                    if (dTon < dToEdge)
                    {
                        dToEdge = dTon;
                    }
                }
            }
            if (i + 1 != newNodes.Count)
            {
                if (Mathf.Abs(newNodes[i].x - newNodes[i + 1].x) < dToEdge)
                {
                    var dTob = Mathf.FloorToInt((new Vector2(newNodes[i].x - newNodes[i + 1].x, newNodes[i].y - newNodes[i + 1].y).magnitude) - newNodes[i + 1].size);
                    if (dTob < dToEdge)
                    {
                        dToEdge = dTob;
                    }
                }
            }
            // Nodes too small after the margin get size -10, so the final pass drops them whenever
            // minimumSize is above -10.
            if (dToEdge - edgeMargin < minimumSize)
            {
                var node = newNodes[i];
                node.size = -10;
                newNodes[i] = node;
            }
            else
            {
                var node = newNodes[i];
                node.size = dToEdge - edgeMargin;
                newNodes[i] = node;
            }
        }

        

        // Shrinks each node so that it clears, by edgeMargin, every node already stored in the
        // square, including ones added earlier in this loop. Only nodes still at least minimumSize
        // are kept. For example, a gap of 50 to a node of size 20 with a margin of 10 limits the
        // new node to 20.
        foreach (var newNode in newNodes)
        {
            var curSize = newNode.size;
            foreach (var node in sqr.UnspawnedNodes)
            {
                var nodeDist = Vector2.Distance(new Vector2(newNode.x, newNode.y), new Vector2(node.x, node.y)) - (edgeMargin + node.size);
                if (curSize > nodeDist)
                {
                    curSize = Mathf.FloorToInt(nodeDist);
                }

            }
            if (curSize >= minimumSize)
            {
                var sizedNode = newNode;
                sizedNode.SetSize(curSize);
                sqr.UnspawnedNodes.Add(sizedNode);
            }

        }
    }


}
