/*
 * Spins the object continuously about one axis chosen in the inspector, with the turning sign
 * fixed once in Start from reverse.
 */
using UnityEngine;

public class DrillScript : MonoBehaviour {
	
	public enum RotationAxis
	{
		Xaxis = 0,
		Yaxis = 1,
		Zaxis = 2
	}
	
	public RotationAxis selectedAxis;
	public bool reverse;
	private Vector3 axis;
	public float speed = 1.0f;
	float dir = 1.0f;
	
	void Start()
	{
		switch (selectedAxis)
		{
			case RotationAxis.Xaxis:
				axis = Vector3.right;
				break;
			
			case RotationAxis.Yaxis:
				axis = Vector3.up;
				break;
			
			case RotationAxis.Zaxis:
				axis = Vector3.forward;
				break;
			
			// Any other enum value falls back to the x axis.
			default:
				axis = Vector3.right;
				break;
		}
	
			//set direction
		if(reverse==true) {
			dir = -1.0f;
		}else{
			dir = 1.0f;
		}
	
	}
	
	//rotate the gameObject
	void Update()
	{
		// speed is degrees per second: 90 gives a quarter turn each second.
		transform.Rotate(axis*Time.deltaTime*speed*dir);
	}
}
