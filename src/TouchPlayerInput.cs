/*
 * Copies the pad's tap and position into the shared input.
 */
using UnityEngine;

public class TouchPlayerInput : PlayerInput 
{
	public AreaPad pad;

	void Update () 
	{
		anyKeyDown = pad.tap;
		direction = pad.position;
	}
}
