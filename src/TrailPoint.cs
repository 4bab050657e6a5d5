using UnityEngine;

public class TrailPoint 
{
	public float creationTime;
	public Matrix4x4 localSpaceTransform;

	public TrailPoint (Vector3 position, Vector3 heading) 
	{
		creationTime = Time.time;
		// Turned about z so that the local right axis follows the heading and the local up axis
		// lies across the trail.
		float angle = Mathf.Atan2(heading.y, heading.x) * Mathf.Rad2Deg;
		localSpaceTransform = Matrix4x4.TRS(position, Quaternion.AngleAxis(angle, Vector3.forward), Vector3.one);
	}
}
