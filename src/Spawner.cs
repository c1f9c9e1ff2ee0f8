using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the planned nodes of the grid's squares into pooled nodes, a few each fixed step, in the
/// planned order, so that a seed always gives the same SpawnedNodes (recordings index them).
/// </summary>
public class Spawner : MonoBehaviour
{
	public int NodesPerStep = 4;

	private bool startNodesSpawned;

	void Awake()
	{
		Game.spawner = this;
	}

	void FixedUpdate()
	{
		// EventHandler registers itself after the first fixed step of the scene, once Game.Start
		// has built the grid and the pools.
		if (Game.eventHandler == null)
			return;

		if (!startNodesSpawned)
			SpawnStartNodes();

		int budget = NodesPerStep;
		foreach (Square sqr in Game.grid.SqrGrid)
		{
			while (!sqr.Spawned && budget > 0)
			{
				if (sqr.CurSpawnIndex < sqr.UnspawnedNodes.Count)
				{
					SpawnNode(sqr, sqr.UnspawnedNodes[sqr.CurSpawnIndex]);
					sqr.CurSpawnIndex++;
					budget--;
				}
				else
				{
					FinishSquare(sqr);
				}
			}
			if (budget == 0)
				return;
		}
	}

	/// <summary>
	/// The scene's start nodes are not pooled; they go first into square (0,0).
	/// </summary>
	void SpawnStartNodes()
	{
		startNodesSpawned = true;
		Square origin = Game.grid.GetSquareFromGridPosition(0, 0);
		System.Random rand = new System.Random(Game.GameRandomizer.GetTileSeed(0, 0));
		foreach (StartNode start in FindObjectsOfType<StartNode>())
		{
			Node node = start.GetComponent<Node>();
			node.GridX = 0;
			node.GridY = 0;
			node.IndexInSquare = origin.SpawnedNodes.Count;
			node.InitRandomizers(rand);
			node.GetComponent<FallingNode>().Init(rand, node.Renderer, true);
			origin.SpawnedNodes.Add(node);
		}
	}

	void SpawnNode(Square sqr, AbstractNode planned)
	{
		// The square's unique node, if it has one, takes the place of its first planned node.
		Transform prefab = null;
		if (sqr.CurSpawnIndex == 0)
		{
			prefab = UniquePrefab(sqr);
			sqr.HasSpawnedUniqueNode = prefab != null;
		}
		if (prefab == null)
			prefab = RegularPrefab(planned.size);

		Node prefabNode = prefab.GetComponent<Node>();
		Transform t = PoolManager.Pools["Nodes"].Spawn(prefab, new Vector3(planned.x, planned.y, 0f), prefab.rotation);
		t.localScale = prefab.localScale * ((float)planned.size / Mathf.Max(1, prefabNode.Size));

		Node node = t.GetComponent<Node>();
		node.Size = planned.size;
		node.GridX = sqr.GridX;
		node.GridY = sqr.GridY;
		node.IndexInSquare = sqr.SpawnedNodes.Count;
		node.InitRandomizers(new System.Random(planned.Seed));
		sqr.SpawnedNodes.Add(node);
	}

	/// <summary>
	/// The unique node whose grid position in GameSettings.UniqueNodeLibrary is this square.
	/// </summary>
	Transform UniquePrefab(Square sqr)
	{
		foreach (KeyValuePair<UniqueNodeID, Vector2> pair in GameSettings.UniqueNodeLibrary)
		{
			if ((int)pair.Value.x != sqr.GridX || (int)pair.Value.y != sqr.GridY)
				continue;
			foreach (Transform prefab in PoolManager.Pools["Nodes"])
			{
				Node n = prefab.GetComponent<Node>();
				if (n.isUnique && n.UniqueIdentifier == pair.Key)
					return prefab;
			}
		}
		return null;
	}

	/// <summary>
	/// The regular node prefab nearest in size, so that it is scaled the least.
	/// </summary>
	Transform RegularPrefab(int size)
	{
		Transform best = null;
		foreach (Transform prefab in PoolManager.Pools["Nodes"])
		{
			Node n = prefab.GetComponent<Node>();
			if (n.isUnique)
				continue;
			if (best == null || Mathf.Abs(n.Size - size) < Mathf.Abs(best.GetComponent<Node>().Size - size))
				best = prefab;
		}
		return best;
	}

	/// <summary>
	/// Links the square's nodes, then rolls its laser enemies and danger areas from the square's
	/// own Random. The origin square gets neither.
	/// </summary>
	void FinishSquare(Square sqr)
	{
		sqr.Spawned = true;
		LinkedNode.InitSquare(sqr);

		int distance = Mathf.CeilToInt(new Vector2(sqr.GridX, sqr.GridY).magnitude);
		if (distance == 0)
			return;

		bool enemies = distance >= GameSettings.LaserEnemyStartDistance;
		for (int i = 0; i < sqr.SpawnedNodes.Count; i++)
		{
			if (enemies && BRAVAFENRandom.RandomFloatRange(0f, 1f, sqr.Rand) < GameSettings.LaserEnemyBaseOccurance)
			{
				Game.eventHandler.EnemySpawnCheck(RandomPointIn(sqr), new System.Random(sqr.Rand.Next()), sqr);
				sqr.EnemiesInSquare++;
			}
			if (Game.library.DangerAreas.Length > 0 && BRAVAFENRandom.RandomFloatRange(0f, 1f, sqr.Rand) < GameSettings.DangerAreaBaseRate)
			{
				Transform area = Game.library.DangerAreas[sqr.Rand.Next(Game.library.DangerAreas.Length)];
				sqr.SpawnedTransforms.Add(PoolManager.Pools["Objects"].Spawn(area, RandomPointIn(sqr), area.rotation));
			}
		}
	}

	static Vector3 RandomPointIn(Square sqr)
	{
		return new Vector3(sqr.x + sqr.Rand.Next(Grid.N), sqr.y + sqr.Rand.Next(Grid.N), 0f);
	}
}
