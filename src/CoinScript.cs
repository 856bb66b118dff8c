/*
 * A spinning pickup that, on player contact, credits a coin through the player's main script,
 * spawns a star effect and destroys itself.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {
	
	public float speed = 2.5f;
	
	public Transform starParticle;
	private Transform tempParticle;
	
	void OnTriggerEnter(Collider other) {
		
		if(other.gameObject.tag == "player1"){						
			PlayerMouseScript playerscript = other.GetComponent<PlayerMouseScript>();			
			playerscript.mainScript.CollectCoin();
			tempParticle = Instantiate(starParticle, transform.position, transform.rotation) as Transform;			
			
			Destroy( gameObject );
		}
	}	
	
	void Update () {
		// speed is degrees per second about local Z.
		transform.Rotate(Vector3.forward * Time.deltaTime * speed);		
	}
}
