/*
 * Builds electricity links between nodes on grid squares. InitBase fills a 10x10 direction table
 * from the game seed. InitSquare uses a generator seeded by the tile to decide, node by node,
 * whether to link each node to one of its two nearest nodes. It then lets ready squares in the
 * surrounding 3x3 block link across to a neighbour using the table. Each link is a LinkedNode
 * holding a pooled Electricity object, which is removed when the node despawns.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LinkedNode : MonoBehaviour
{
	private Node otherNode;
	private Electricity electricity;

	/// <summary>
	/// Indexed with the absolute grid coordinates modulo 10, so (-3, 5) and (3, 5) share a
	/// direction and the pattern repeats every ten squares; InitBase must fill it before any square
	/// link is made.
	/// </summary>
	public static SquareLinkType[,] LinkTable;

	public void Initiate(Node otherNode)
	{
		// On refusal the component destroys itself, whether MakeLink has just added it or it was
		// already there.
		if(otherNode == null || otherNode.unlinkable)
		{
			Destroy(this);
			return;
		}
		Transform t = PoolManager.Pools["Objects"].Spawn(Game.library.electricity.transform);

		if(t != null)
		{
			this.electricity = t.GetComponent<Electricity>();
			
			if(this.electricity.fromNode != null)
			{
				Destroy(this);
				return;
			}

			this.electricity.SetNodes(this,otherNode);
			this.otherNode = otherNode;
			
			this.electricity.start = transform.position;
			
			this.electricity.end = otherNode.transform.position;

			electricity.Enable();

			otherNode.isLinked = true;
		}
	}

	private static Node[] closestNodes = new Node[2];

	private void OnDespawned()
	{
		if(this.electricity != null && this.electricity.gameObject.activeSelf)
		{
			this.electricity.Remove();
		}
		Destroy(this);
	}


	public static void InitSquare(Square sqr)
	{
		System.Random rand = new System.Random(Game.GameRandomizer.GetTileSeed(sqr.GridX,sqr.GridY));

		// Distance from the grid origin is rounded up, e.g. square (3,4) has distance 5; the
		// origin has distance 0, and its nodes are never linked.
		int distance = Mathf.CeilToInt(new Vector2(sqr.GridX,sqr.GridY).magnitude);

		// Mathf.Lerp clamps intensity to 1, so any intensity of 1 or more gives the maximum link
		// chance.
		float intensity = Mathf.InverseLerp(0, GameSettings.MaxIntensityDistance, distance);

		if(distance > GameSettings.MaxIntensityDistance)
		{
			intensity += (distance-GameSettings.MaxIntensityDistance) * GameSettings.AdditionalIntensityPerDistanceStep;
		}

		intensity = Mathf.Clamp(intensity, 0, 2);

		float linkChance = Mathf.Lerp(GameSettings.MinimumLinkedNodeChance,GameSettings.MaximumLinkedNodeChance,intensity);

		foreach(Node n in sqr.SpawnedNodes)
		{
			// rand.Next(0,100) returns 0 to 99, so a chance of 30 links about 30% of nodes; the
			// roll comes first, so one number is drawn for every node.
			if(rand.Next(0, 100) < linkChance && distance > 0 && !n.unlinkable)
			{
				MakeLink(n,sqr, rand);
			}
		}

		sqr.SpawnedLinks = true;

		// After this square spawns its links, any square in the 3x3 block (including itself) whose
		// links are spawned but whose square link is not yet made gets its square link made.
		for(int x=-1; x<2; x++)
		{
			for(int y=-1; y<2; y++)
			{
				Square s = Game.grid.GetSquareFromGridPosition(sqr.GridX+x, sqr.GridY+y);
				if(s != null)
				{
					if(s.SpawnedLinks && !s.SpawnedSquareLink)
					{
						InitSquareLink(s, rand);
					}
				}
			}
		}
	}

    private static void MakeLink(Node node, Square sqr, System.Random rand)
    {
		closestNodes[0] = null;
		closestNodes[1] = null;

        float min = 100000f;
        float nextMin = 100001f;
        foreach (Node n in sqr.SpawnedNodes)
        {
			if(n.unlinkable || n == node)
				continue;
			
			LinkedNode ln = n.GetComponent<LinkedNode>();
			// Skips nodes that already link to this node, so a pair is not linked in both
			// directions.
			if(ln && ln.otherNode == node)
				continue;
			
            float magSqr = ((Vector2)(n.transform.position - node.transform.position)).sqrMagnitude;
            // Keeps the two nearest nodes: a new nearest one pushes the old one to second place,
            // so distances 9, 4, 6 leave [4, 6].
            if (magSqr < Mathf.Max(min, nextMin))
            {
				if(magSqr < min)
				{
					nextMin = min;
					closestNodes[1] = closestNodes[0];
					min = magSqr;
	                closestNodes[0] = n;
				}
				else
				{
					nextMin = magSqr;
					closestNodes[1] = n;
				}
            }
        }
        // Picks either slot at random; with only one candidate, the empty slot is drawn half the
        // time and no link is made.
        Node otherNode = closestNodes[rand.Next(0, closestNodes.Length)];
        if(otherNode == null) return;
        
        LinkedNode linkData = node.GetComponent<LinkedNode>();
        if(!linkData)
        {
            linkData = node.gameObject.AddComponent<LinkedNode>();
        }
        linkData.Initiate(otherNode);
    }

    public static void InitSquareLink(Square sqr, System.Random rand)
    {
        SquareLinkType type = LinkTable[Mathf.Abs(sqr.GridX)%10, Mathf.Abs(sqr.GridY)%10];
        Square otherSquare = null;
        Node n = null;

		if(sqr.SpawnedNodes.Count < 1) return;

        switch (type)
        {
            case SquareLinkType.Down:
                otherSquare = Game.grid.GetSquareFromGridPosition(sqr.GridX, sqr.GridY - 1);
                // Each direction takes the first node beyond 0.4 or 0.6 of Grid.N from the
                // square's x or y, on the side facing the neighbour.
                n = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.y < sqr.y + Grid.N*0.4f);
                break;
            case SquareLinkType.Up:
                otherSquare = Game.grid.GetSquareFromGridPosition(sqr.GridX, sqr.GridY + 1);
                n = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.y > sqr.y + Grid.N*0.6f);
                break;
            case SquareLinkType.Left:
                otherSquare = Game.grid.GetSquareFromGridPosition(sqr.GridX-1, sqr.GridY);
                n = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.x < sqr.x + Grid.N*0.4f);
                break;
            case SquareLinkType.Right:
                otherSquare = Game.grid.GetSquareFromGridPosition(sqr.GridX+1, sqr.GridY);
                n = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.x > sqr.x + Grid.N*0.6f);
                break;
        }



        Square otherSquare2 = null;
        Node n2 = null;

        // In Labyrinth mode a second link goes to a perpendicular neighbour: Down also links left,
        // Up right, Left down and Right up.
        if (GameSettings.CurrentMode == GameMode.Labyrinth)
        {
            switch (type)
            {
                case SquareLinkType.Down:
                    otherSquare2 = Game.grid.GetSquareFromGridPosition(sqr.GridX-1, sqr.GridY);
                    n2 = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.x < sqr.x + Grid.N*0.4f);
                    break;
                case SquareLinkType.Up:
                    otherSquare2 = Game.grid.GetSquareFromGridPosition(sqr.GridX+1, sqr.GridY);
                    n2 = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.x > sqr.x + Grid.N*0.6f);
                    break;
                case SquareLinkType.Left:
                    otherSquare2 = Game.grid.GetSquareFromGridPosition(sqr.GridX, sqr.GridY-1);
                    n2 = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.y < sqr.y + Grid.N*0.4f);
                    break;
                case SquareLinkType.Right:
                    otherSquare2 = Game.grid.GetSquareFromGridPosition(sqr.GridX, sqr.GridY+1);
                    n2 = sqr.SpawnedNodes.FirstOrDefault(v => v.transform.position.y > sqr.y + Grid.N*0.6f);
                    break;
            }
        }

        // There is no link into the origin or into a square whose links are not spawned yet;
        // SpawnedSquareLink then stays false, so a later InitSquare nearby can try again.
        if (n == null || otherSquare == null || !otherSquare.SpawnedLinks || (otherSquare.GridX == 0 && otherSquare.GridY == 0))
        {
            return;
        }

        MakeLink(n, otherSquare, rand);

        sqr.SpawnedSquareLink = true;


        if (n2 == null || otherSquare2 == null || !otherSquare2.SpawnedLinks || (otherSquare2.GridX == 0 && otherSquare2.GridY == 0))
        {
            return;
        }

        MakeLink(n2, otherSquare2, rand);
    }
	
	public static void InitBase()
    {
		LinkTable = new SquareLinkType[10,10];
		System.Random rand = new System.Random(Game.Seed);

		for(int x = 0; x<10; x++)
		{
			for(int y = 0; y<10; y++)
			{
				// Labyrinth mode gives every cell a direction; other modes give one to about
				// MinimumLinkedNodeChance percent of cells.
				if(GameSettings.CurrentMode == GameMode.Labyrinth || (rand.Next(0,100) < GameSettings.MinimumLinkedNodeChance))
				{
					LinkTable[x,y]=(SquareLinkType)rand.Next(1,5);
				}
				else
				{
					LinkTable[x,y]=(SquareLinkType.None);
				}
			}
		}

    }
}
