/*
 * Holds scene prefab and pool references, and registers itself as Game.library in Awake so other
 * code can reach them.
 */
using UnityEngine;

public class Library :  MonoBehaviour
{
	public GameObject deathObj;
	
	public GameObject nodesPool;
	public GameObject objectsPool;

	public GameObject randomBoulder;
	public GameObject nodeDestroyBoulder;
	public GameObject boulderParticles;
	public GameObject electricity;

	public GameObject randomLaser;
	public GameObject sideRay;
	public GameObject laserEnemy;	

	public GameObject ringObject;

	public GameObject TimeCapsule;
	public Transform[] DangerAreas;
	public GameObject LaserShot;
	void Awake ()
	{
		Game.library = this;
	}
}
