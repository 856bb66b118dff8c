/*
 * When a player1-tagged collider leaves this trigger, plays the break sound at the parent block,
 * spawns the tile particle here and destroys the parent block.
 */
using UnityEngine;

public class BlockHitAreaScript : MonoBehaviour {
	public AudioClip soundBreak;
	
	public Transform tileParticle;
	private Transform tempParticle;
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "player1")
		{
			Transform block = transform.parent;
			
			AudioSource.PlayClipAtPoint(soundBreak, block.position);
			tempParticle = Instantiate(tileParticle, transform.position, transform.rotation) as Transform;
			Destroy(block.gameObject);
		}
	}
}
