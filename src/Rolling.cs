/*
 * While the attached Prop is active, pushes the body down and spins it about Z.
 */
using UnityEngine;

public class Rolling : MonoBehaviour {
	
	public float moveForce;
	public float gravity;
	public Prop prop;
	
	// Use this for initialization
	void Start () {
		prop = GetComponent (typeof(Prop)) as Prop;
	}
	
	void FixedUpdate () {
		if(prop.activeProp){
			rigidbody.AddForce(gravity*Vector3.down*Time.fixedDeltaTime);
			// Torque falls as horizontal speed rises; adding 0.1 avoids dividing by zero at rest.
			rigidbody.AddTorque(new Vector3(0f, 0f, moveForce*Time.fixedDeltaTime/(Mathf.Abs(rigidbody.velocity.x)+0.1f)));
		}
	}

	
	void Update () {	
	}
}
