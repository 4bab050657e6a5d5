/*
 * Reads the axes for this id, such as Player1Horizontal.
 */
using UnityEngine;

public class KeyboardPlayerInput : PlayerInput 
{
	public int id;

	void Update () 
	{
		Vector2 dir = new Vector2(Input.GetAxis("Player" + id + "Horizontal"), Input.GetAxis("Player" + id + "Vertical"));

		anyKeyDown = dir.sqrMagnitude > 0.1f;
		direction = dir;
	}
}
