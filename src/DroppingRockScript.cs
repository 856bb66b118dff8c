/*
 * Plays its sound on impacts faster than 2.5, unless already playing.
 */
using UnityEngine;

public class DroppingRockScript : MonoBehaviour {
	void OnCollisionEnter(Collision collision)
	{
		if(rigidbody.velocity.magnitude > 2.5f && !audio.isPlaying)
		{
			audio.Play();
		}
	}
}
