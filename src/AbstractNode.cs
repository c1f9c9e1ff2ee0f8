/*
 * A node placement produced by Grid.Fill: an integer position inside a square, a size that Fill
 * sets later, and a seed of its own.
 */
using UnityEngine;
using System.Linq;

public struct AbstractNode
{

    public int x;
    public int y;
    public int size;
    public int Seed;

    public AbstractNode(int _x, int _y, int _seed)
    {
        x = _x;
        y = _y;
        size = 0;
        Seed = _seed;
    }


    public void SetSize(int newSize)
    {
        size = newSize;

    }


    public int DistanceToEdge(Square sqr, Grid grid)
    {
        // This measures the gap to the left or right edge of the square and to the bottom or top
        // edge, then returns the smallest of the four.
        var xc1 = Mathf.Abs(x - sqr.x);
        var xc2 = Mathf.Abs(x - sqr.x - Grid.N);
        var yc1 = Mathf.Abs(y - sqr.y);
        var yc2 = Mathf.Abs(y - sqr.y - Grid.N);

        var ix = Mathf.Min(xc1, xc2);
        var iy = Mathf.Min(yc1, yc2);
        return Mathf.Min(iy, ix);
    }

}
