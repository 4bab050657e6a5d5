/*
 * A marker whose SetBig scales it uniformly to bigScale.
 */
using UnityEngine;

public class Point : MonoBehaviour 
{
	public float bigScale = 3;

	public void SetBig () 
	{
		transform.localScale = Vector3.one * bigScale;
	}
}
