/*
 * Base input that snaps every direction to one of eight unit vectors 45 degrees apart, or to zero.
 * It records the last input time and the previous direction.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour 
{
	[HideInInspector]
	public Player player;
	public float lastInputTime {get;protected set;}
	public Vector2 lastDirection {get;private set;}
	public float lastDirectionChangeTime {get;private set;}
	public bool anyKeyDown {get;protected set;}
	Vector2 _direction;
	public Vector2 direction
	{
		get
		{
			return _direction;
		}
		protected set
		{
			lastInputTime = Time.time;
			lastDirection = direction;

			// Atan2 scaled to eighths and rounded: (1, 0.3) gives about 0.37, which rounds to 0
			// and becomes (1, 0).
			float angleAmount = Mathf.Atan2(value.y, value.x);
			
			angleAmount /= Mathf.PI * 2;
			angleAmount *= 8;
			angleAmount = Mathf.Round(angleAmount);
			
			if (angleAmount == 8)
				angleAmount = 0;
			
			angleAmount /= 8;
			angleAmount *= Mathf.PI * 2;
			
			Vector2 newDirection;
			
			if (value.sqrMagnitude > 0.1f)
			{
				newDirection = new Vector2(Mathf.Cos(angleAmount), Mathf.Sin(angleAmount));
			}
			else
			{
				newDirection = Vector2.zero;
			}
			
			// The change time moves only when the snapped result differs.
			if (_direction != newDirection)
			{
				lastDirectionChangeTime = Time.time;
				_direction = newDirection;
			}
		}
	}
}
