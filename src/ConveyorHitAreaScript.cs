/*
 * Pushes each colliding rigidbody right when direction is 1 and left for any other value, with a
 * continuous force of speed every physics step; ConveyorScript sets both values.
 */
using UnityEngine;

public class ConveyorHitAreaScript : MonoBehaviour {
	private int direction = 1;
	private float speed = 0.5f;
	
	public void setValues(int _direction, float _speed)
	{
		direction = _direction;
		speed = _speed;
	}
	
	void OnCollisionStay(Collision otherObject)
	{
		if(direction == 1)
		{
			otherObject.gameObject.rigidbody.AddForce(Vector3.right * speed, ForceMode.Force);
		} else {
			otherObject.gameObject.rigidbody.AddForce(Vector3.left * speed, ForceMode.Force);
		}
	}
}
