/*
 * RandomListener with rotation-speed and inversion settings whose Randomize override does nothing.
 */
using UnityEngine;

public class RotateRigidBody : RandomListener {

	public float maxRotationSpeed;
	public float minRotationSpeed;


	private float degreesPerSecond; 

	public bool alwaysInverted;
	public bool canBeInverted;
	public Renderer Renderer;

	override public void Randomize(System.Random rand) {
	}	
}
