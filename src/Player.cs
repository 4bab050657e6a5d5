/*
 * Moves a player each frame along its input direction while play runs, at a speed UpdateRole sets
 * from its role, and switches roles when the chaser comes within catchDistance of the other
 * player.
 */
using UnityEngine;

public class Player : MonoBehaviour 
{
	public Player otherPlayer;
	public Color color;
	public Point pointPrefab;
	public float chaserSpeed = 30;
	public float targetSpeed = 25;
	public float catchDistance = 5;

	[HideInInspector]
	public PlayerInput playerInput;

	float speed;

	public void Init () 
	{
		playerInput = GetComponent<PlayerInput>();
		playerInput.player = this;
	}

	void Update () 
	{
		if (Game.logic.running)
		{
			// speed stays 0 until UpdateRole runs; a chaser at 30 moves 0.5 units per
			// sixtieth-second frame.
			transform.position += (Vector3)(playerInput.direction * speed * Time.deltaTime);

			if (Game.logic.currentChaser == this && Vector3.Distance(transform.position, otherPlayer.transform.position) < catchDistance)
			{
				Game.logic.SwitchTarget();
			}
		}
	}

	public void UpdateRole () 
	{
		// The chaser is a little faster, so it can close in on a target that runs straight away.
		speed = Game.logic.currentChaser == this ? chaserSpeed : targetSpeed;
	}

	public Point MakePoint () 
	{
		Point point = Instantiate(pointPrefab);
		point.transform.position = transform.position;
		return point;
	}
}
