/*
 * When player1 collides, makes it emit smoke, plays the parent's bounce animation once, pushes the
 * player along the parent's up axis with an impulse of upForce and plays audio.
 */
using UnityEngine;

public class BouncePlatformScript : MonoBehaviour {
	public float upForce = 2;
	void Start()
	{
		transform.parent.animation.wrapMode = WrapMode.Once;
	}

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "player1")
		{
			PlayerMouseScript mouse = other.gameObject.GetComponent<PlayerMouseScript>();
			mouse.EmitSmoke();
			
			transform.parent.animation.Play("SprinBounce", PlayMode.StopAll);
			
			other.gameObject.rigidbody.AddForce(transform.parent.up * upForce, ForceMode.Impulse);
			
			audio.Play();
		}
	}
}
