/*
 * Kills the player on touching this trigger while the parent BeeScript is alive, unless the
 * player's immortalActive flag is set.
 */
using UnityEngine;

public class BeeKillPlayerScript : MonoBehaviour {
	
	
	void OnTriggerEnter(Collider otherObject) {
		
		if(otherObject.gameObject.tag == "player1"){
						
			BeeScript beescript = transform.parent.GetComponent<BeeScript>();
			if(beescript.alive){
				PlayerMouseScript playerscript = otherObject.GetComponent<PlayerMouseScript>();
				
				if(!playerscript.immortalActive){
					playerscript.KillPlayer(0.0f);
				}
			}
		}
	}
}
