using UnityEngine;

public class AreaPad : MonoBehaviour 
{
	// The area is in fractions of the screen; a drag of radius pixels is a full push.
	public Rect area;
	public float radius = 100;
	public bool tap {get;private set;}
	public Vector2 position {get;private set;}

	int fingerId = -1;
	Vector2 startPosition;

	void Update () 
	{
		tap = false;
		position = Vector2.zero;

		int followedId = fingerId;
		fingerId = -1;

		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && area.Contains(new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height)))
			{
				tap = true;
				followedId = touch.fingerId;
				startPosition = touch.position;
			}

			// The finger that went down in the area is followed until it is lifted.
			if (touch.fingerId == followedId)
			{
				fingerId = followedId;
				position = (touch.position - startPosition) / radius;
			}
		}
	}
}
