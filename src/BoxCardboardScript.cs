using UnityEngine;

public class BoxCardboardScript : MonoBehaviour {
	void OnCollisionEnter(Collision collision)
	{
		// Impact test on the body's speed.
		if(rigidbody.velocity.magnitude > 1.25f)// adjust the impact to make a sound
		{
			audio.Play();
		}
	}
}
