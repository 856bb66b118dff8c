/*
 * Keeps a rigidbody spinning about z by adding torque whenever its z angular speed is below speed.
 */
using UnityEngine;

public class PhysicsRotationScript : MonoBehaviour {
	
	
	public float speed = 3;
	public float torque = 3;
	
	void FixedUpdate() {
		if(Mathf.Abs(rigidbody.angularVelocity.z) < Mathf.Abs(speed)) {
			rigidbody.AddTorque(Vector3.forward * torque); 		
		}
	}
}
