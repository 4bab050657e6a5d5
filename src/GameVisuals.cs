/*
 * Keeps both players in view by moving and zooming the camera toward their padded bounds. Flash
 * and Win tint the background, which then fades to black.
 */
using UnityEngine;

public class GameVisuals : MonoBehaviour 
{
	Camera cam;

	public void Init () 
	{
		cam = Camera.main;
	}
	
	void LateUpdate () 
	{
		// A new Bounds is centred at the origin, so it starts on a player to keep the origin out.
		Bounds bounds = new Bounds();
		bounds.center = Game.playerManager.players[0].transform.position;
		foreach (Player player in Game.playerManager.players)
		{
			bounds.Encapsulate(player.transform.position);
		}

		bounds.Expand(60);

		float orthographicSize;

		// Width is turned into a height through the aspect: at aspect 2 and size 100 by 40, 40 is
		// not above 50, so the size becomes 25 and is raised to 30.
		if (bounds.size.y > bounds.size.x / cam.aspect)
		{
			orthographicSize = bounds.extents.y;
		}
		else
		{
			orthographicSize = bounds.extents.x / cam.aspect;
		}

		orthographicSize = Mathf.Max(30, orthographicSize);
		orthographicSize = Mathf.Min(60, orthographicSize);

		Vector3 newCameraPosition = new Vector3(bounds.center.x, bounds.center.y, cam.transform.position.z);

		cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, orthographicSize, Time.deltaTime * 2);
		cam.transform.position = Vector3.Lerp(cam.transform.position, newCameraPosition, Time.deltaTime * 2);

		cam.backgroundColor = Color.Lerp(cam.backgroundColor, Color.black, Time.deltaTime * 3);
	}

	public void Flash (Color color) 
	{
		cam.backgroundColor = color / 4;
	}

	public void Win () 
	{
		cam.backgroundColor = Game.logic.winner.color / 4;
	}
}
