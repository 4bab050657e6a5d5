/*
 * Samples the owner's position into TrailPoints for a fading trail: UpdatePoints expires points
 * older than lifeTime by moving oldestPointId forward, then adds one after each minDistance of
 * travel, and GetColor and GetWidth blend from start to end by a ratio.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trail : MonoBehaviour 
{
	public float lifeTime = 2;
	public float minDistance = 1;
	public Color startColor;
	public Color endColor;
	public float startWidth = 2;
	public float endWidth = 0;

	// Points before oldestPointId have expired; the list is emptied only by Clear.
	public List<TrailPoint> points = new List<TrailPoint>();
	public int oldestPointId;
	Vector3 lastPosition;

	public int pointCount {get {return points.Count - oldestPointId;}}

	public void UpdatePoints () 
	{
		while (pointCount > 0 && Time.time - points[oldestPointId].creationTime > lifeTime)
		{
			oldestPointId++;
		}

		// With no live points one is added even when the owner is still, so the trail keeps a
		// sample.
		if (pointCount == 0 || Vector3.Distance(transform.position, lastPosition) >= minDistance)
		{
			points.Add(new TrailPoint(transform.position, transform.position - lastPosition));
			lastPosition = transform.position;
		}
	}

	public Color GetColor (float ratio) 
	{
		return Color.Lerp(startColor, endColor, ratio);
	}

	public float GetWidth (float ratio) 
	{
		return Mathf.Lerp(startWidth, endWidth, ratio);
	}

	public void Clear () 
	{
		points.Clear();
		oldestPointId = 0;
	}
}
