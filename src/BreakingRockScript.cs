/*
 * Breaks the parent rock when a dashing player1 is in this trigger: plays the break sound,
 * destroys the parent and spawns rock particles. OnTriggerStay forwards to OnTriggerEnter so a
 * dash begun inside the trigger still breaks it.
 */
using UnityEngine;

public class BreakingRockScript : MonoBehaviour {
	public AudioClip soundBreak;
	public Transform rockParticle;
	private Transform tempParticle;
	
	void OnTriggerStay(Collider other)
	{
		OnTriggerEnter(other);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "player1")
		{
			Transform rock = transform.parent;
			
			PlayerMouseScript mouse = other.GetComponent<PlayerMouseScript>();
			
			if(mouse.currentlyDashing == true)
			{
				AudioSource.PlayClipAtPoint(soundBreak, rock.position);
				Destroy(rock.gameObject);
				tempParticle = Instantiate(rockParticle, transform.position, transform.rotation) as Transform;
			}
		}
	}
}
