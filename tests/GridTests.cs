/*
 * Checks that world planning is deterministic and well-formed. Each test fixes the Medium mode and
 * a BRAVAFENRandom seed, builds a Grid at the origin, and then inspects the unspawned nodes that
 * every square has planned.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class GridTests
{
    /// <summary>
    /// Flattens every planned node to a string such as "gx,gy:x,y,size,seed", so two plans compare
    /// by value. The mode and randomizer must be set before the Grid is built, because the nodes
    /// are already planned when the constructor returns.
    /// </summary>
    static List<string> PlannedNodes(int seed)
    {
        GameSettings.SetMode(GameMode.Medium);
        Game.GameRandomizer = new BRAVAFENRandom(seed);
        var grid = new Grid(0, 0);
        return grid.SqrGrid.SelectMany(s => s.UnspawnedNodes.Select(n => s.GridX + "," + s.GridY + ":" + n.x + "," + n.y + "," + n.size + "," + n.Seed)).ToList();
    }

    [Fact]
    public void TheSameSeedPlansTheSameWorld()
    {
        var first = PlannedNodes(1234);
        Assert.NotEmpty(first);
        Assert.Equal(first, PlannedNodes(1234));
        Assert.NotEqual(first, PlannedNodes(4321));
    }

    [Fact]
    public void PlannedNodesLieInsideTheirSquareAndKeepTheMinimumSize()
    {
        GameSettings.SetMode(GameMode.Medium);
        Game.GameRandomizer = new BRAVAFENRandom(99);
        var grid = new Grid(0, 0);

        Assert.Equal(9, grid.SqrGrid.Count);
        foreach (var square in grid.SqrGrid)
        {
            Assert.Same(square, grid.GetSquareFromGridPosition(square.GridX, square.GridY));
            foreach (var node in square.UnspawnedNodes)
            {
                // A node's position must map back to the very square object that holds it.
                Assert.Same(square, grid.CheckPosition(new UnityEngine.Vector2(node.x, node.y)));
                Assert.True(node.size >= GameSettings.NodeMinSize);
            }
        }
    }
}
