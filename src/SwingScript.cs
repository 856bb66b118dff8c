/*
 * Swings the object about its z axis, with a rotation speed that follows a cosine of period
 * swingDuration.
 */
using UnityEngine;

public class SwingScript : MonoBehaviour 
{
	private float phi;
	private float amplitude;
	private float startTime;
	public float swingAngle = 30.0f;
	public float swingDuration = 5.0f;
	
	private void Start()
	{
		startTime = Time.time;
	}
	
	private void FixedUpdate()
	{
		phi = (Time.time-startTime) / swingDuration * 2.0f * Mathf.PI;
		amplitude = Mathf.Cos(phi);
		// The angle itself swings by swingAngle * swingDuration / (2π), so the defaults give about
		// 23.9 degrees each side of the start.
		transform.Rotate(Vector3.forward*Time.fixedDeltaTime*(swingAngle*amplitude));
	}
}
