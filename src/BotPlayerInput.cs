using UnityEngine;

public class BotPlayerInput : PlayerInput 
{
	float nextChangeTime = 0;
	float randomAngle = 0;
	Vector2 thoughtDir;

	void Start () 
	{
	}

	void Update () 
	{
		Vector2 dir = direction;

		if (Time.time > nextChangeTime)
		{
			nextChangeTime = Time.time + Random.Range(0.2f, 1.1f);
			// A random offset of up to ±90° is kept until the next decision, so the bot wanders
			// instead of heading in a straight line.
			randomAngle = Random.Range(-Mathf.PI / 2f, Mathf.PI / 2f);

			if (Game.logic.currentChaser == player)
			{
				Vector3 dif = (player.otherPlayer.transform.position - player.transform.position);
				// If the target is already moving away from the chaser, the bot copies its
				// heading; otherwise, or when it stands still, it heads straight at it.
				if (player.otherPlayer.playerInput.direction != Vector2.zero && Vector2.Angle(dif, player.otherPlayer.playerInput.direction) < 90f)
				{
					dir = player.otherPlayer.playerInput.direction;
				}
				else
				{
					dir = dif;
				}
			}
			else if (Game.logic.currentTarget == player)
			{
				Vector3 dif = (player.otherPlayer.transform.position - player.transform.position);

				if (dif.magnitude < 40)
				{
					// Distract
					dir = -player.otherPlayer.playerInput.direction;
				}
				else
				{
					// Run
					dir = -dif;
				}
			}
		}

		// The offset is applied only when the direction changes, so a direction that was already
		// snapped is not turned again.
		if (dir != direction)
		{
			float angle = Mathf.Atan2(dir.y, dir.x) + randomAngle;
			dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		}

		direction = dir;
	}
}
