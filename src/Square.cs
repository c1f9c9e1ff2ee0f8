/*
 * One N×N cell of the world grid, with a world origin (x, y) and grid coordinates. It holds the
 * nodes Fill generated and the objects spawned from them. Equality and hashing use only the world
 * origin, and ordering is by y and then x, which is the order Grid sorts into. Despawn releases
 * everything it spawned. Update refreshes only the nodes near the frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Square:IComparable<Square>, IEquatable<Square>
{
    public int GridX;
    public int GridY;

    public int x;
    public int y;
    public int leftMost;
    public int rightMost;
    public int topMost;
    public int bottomMost;
    public bool edge;

    public System.Random Rand;
    public List<AbstractNode> UnspawnedNodes;
    public List<Node> SpawnedNodes;
    public List<Transform> SpawnedTransforms;
    public List<Transform> SpawnedBounds;
    public bool HasSpawnedRare;
    public bool Spawned;
    public bool SpawnedLinks;
    public bool SpawnedSquareLink;
    public int CurSpawnIndex = 0;

    public Square BoundsSquare;

    public bool HasSpawnedUniqueNode;
    public int EnemiesInSquare = 0;

    /// <summary>
    /// The margins start at the full extent of the square. edge stays true until UpdateAround
    /// surrounds the square.
    /// </summary>
    public Square(int _x, int _y, int gridX, int gridY)
    {
        x = _x;
        y = _y;

        GridX = gridX;
        GridY = gridY;

        leftMost = _x;
        rightMost = _x + Grid.N;
        bottomMost = _y;
        topMost = _y + Grid.N;

        edge = true;

        HasSpawnedRare = false;
    }

    public void SetMargins(int _leftMost, int _rightMost, int _topMost, int _bottomMost)
    {
        leftMost = _leftMost;
        rightMost = _rightMost;
        topMost = _topMost;
        bottomMost = _bottomMost;
    }

    public bool Equals (Square other)
    {
        // Grid coordinates are not compared.
        if(x == other.x && y == other.y)
        {
            return true;
        }

        return false;
    }

	public override int GetHashCode()
	{
        return unchecked(x * 397 ^ y);
	}

    public int CompareTo (Square other)
    {
        int result = 0;
        
        // Orders rows first. For example, a square at (100, 0) comes before one at (0, 100).
        if(y != other.y)
            result = y - other.y;
        else if(x != other.x)
            result = x - other.x;

        return result;
    }

    public void DespawnBounds()
    {
        // SpawnedBounds is set to null afterwards, so a second call does nothing.
        if(SpawnedBounds != null)
        {
            foreach (Transform t in SpawnedBounds)
            {
                Game.Despawner.Despawn(t);
            }
        }
        SpawnedBounds = null;
    }

    public void Despawn()
    {
        foreach (Node n in SpawnedNodes)
        {
            // In the origin square, nodes that are not spawned from the Nodes pool are destroyed
            // outright. Any other node is despawned only if it is still live and belongs to this
            // grid cell.
            if (GridX == 0 && GridY == 0 && !PoolManager.Pools["Nodes"].IsSpawned(n.transform))
                MonoBehaviour.Destroy(n.gameObject);
            else if (!n.Despawned && n.GridX == GridX && n.GridY == GridY)
                Game.Despawner.Despawn(n.transform, false);
        }
        SpawnedNodes.Clear();

        foreach (Transform t in SpawnedTransforms)
        {
            // Only transforms still spawned in the Objects pool are returned.
            if (PoolManager.Pools["Objects"].IsSpawned(t))
                Game.Despawner.Despawn(t);
        }
        SpawnedTransforms.Clear();

        if(BoundsSquare != null)
        {
            BoundsSquare.DespawnBounds();
        }
        DespawnBounds();

        // Sets edge back to true on every square found in the 3×3 block around this one.
        var offsets = new int[]{-Grid.N, 0, Grid.N};
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
            {
                var adj = Game.grid.CheckPosition(new Vector2(x + offsets[j], y + offsets[i]));
                if (adj != null)
                    adj.edge = true;
            }
    }

    /// <summary>
    /// Must run before Fill or Despawn use the lists; SpawnedBounds is not created here.
    /// </summary>
    internal void Init()
    {
        UnspawnedNodes = new List<AbstractNode>();
        SpawnedNodes = new List<Node>();
        SpawnedTransforms = new List<Transform>();        
    }

    public void Update(Vector2 centerOfFrame, float batchRadius)
    {
        // Skips the whole square when its x is more than batchRadius + N from the center, or its
        // bottom is more than batchRadius + N/2 above it. Each node is then tested on each axis,
        // with its Size subtracted.
        if (Mathf.Abs(centerOfFrame.x - x) - Grid.N > batchRadius)
        {
            return;
        }
        if(y - centerOfFrame.y - Grid.N * 0.5 > batchRadius)
        {
            return;
        }
        foreach(Node n in SpawnedNodes)
        {
            Vector2 npos = n.transform.position;
            if (Mathf.Abs(centerOfFrame.x - npos.x) - n.Size > batchRadius)
            {
                continue;
            }
            if (Mathf.Abs(centerOfFrame.y - npos.y) - n.Size > batchRadius)
            {
                continue;
            }
            n.OptUpdate();
        }

    }

}
