/*
 * When the player touches this trigger while the parent bee is alive, the player bounces, the main
 * script adds enemy score, and the bee is killed.
 */
using UnityEngine;

public class BeePlayerKillBee : MonoBehaviour {
	
	
	void OnTriggerEnter(Collider other) {		
		if(other.gameObject.tag == "player1"){			
			BeeScript beescript = transform.parent.GetComponent<BeeScript>();
			if(beescript.alive){
				PlayerMouseScript playerscript = other.GetComponent<PlayerMouseScript>();
				playerscript.EnemyBounce();
				playerscript.mainScript.EnemyScore();
				if(beescript.alive){
					beescript.KillEnemy();					
				}
			}			
		}
	}
}
