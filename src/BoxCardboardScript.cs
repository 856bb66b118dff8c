using UnityEngine;

public class BoxCardboardScript : MonoBehaviour {
	void OnCollisionEnter(Collision collision)
	{
		// Impact test; opposite x and y velocities cancel, so a diagonal hit can stay silent.
		if(Mathf.Abs(rigidbody.velocity.x + rigidbody.velocity.y) > 1.25f)// adjust the impact to make a sound
		{
			audio.Play();
		}
	}
}
