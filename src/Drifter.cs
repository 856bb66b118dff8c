/*
 * Starts the rigidbody with a random XY velocity and Z spin, each within plus or minus half its
 * range, e.g. the default 10 gives -5 to 5 per axis.
 */
using UnityEngine;

public class Drifter : MonoBehaviour {
	public float initVelocityRange = 10.0f;
	public float initAngularVelocityRange = 5.0f;
	
	
	// Use this for initialization
	void Start () {
		rigidbody.velocity = new Vector3(Random.Range(-initVelocityRange*0.5f, initVelocityRange*0.5f), Random.Range(-initVelocityRange*0.5f, initVelocityRange*0.5f), 0);
		rigidbody.angularVelocity = new Vector3(0,0,Random.Range(-initAngularVelocityRange*0.5f, initAngularVelocityRange*0.5f));
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
