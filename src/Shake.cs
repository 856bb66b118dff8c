/*
 * Each frame jitters every point of the RageSpline by a random offset within half shakeSize on X
 * and Y, then rebuilds its mesh.
 */
using UnityEngine;

public class Shake : MonoBehaviour {
	
	private IRageSpline rageSpline;
	public Vector2 shakeSize;
	
	void Awake() 
	{
		rageSpline = GetComponent(typeof(RageSpline)) as IRageSpline;
	}
	
	void Update() 
	{
		for(int i=0; i<rageSpline.GetPointCount(); i++)
		{
			Vector3 point = rageSpline.GetPosition(i);
			Vector3 offset = new Vector3(Random.Range(-0.5f * shakeSize.x, 0.5f * shakeSize.x),
										 Random.Range(-0.5f * shakeSize.y, 0.5f * shakeSize.y),
										 0);
			// Offsets add to the current position, so points wander over time instead of
			// returning.
			rageSpline.SetPoint(i, point+offset);	
		}
		rageSpline.RefreshMesh(true, true, true);
	}
}
