/*
 * Turns device tilt into a direction by swapping axes and scaling by ten.
 */
using UnityEngine;

public class TiltPlayerInput : PlayerInput 
{
	void Start () 
	{
	}

	void Update () 
	{
		direction = new Vector2(-Input.acceleration.y * 10, Input.acceleration.x * 10);
	}
}
