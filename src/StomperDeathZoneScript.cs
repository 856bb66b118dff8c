/*
 * A trigger zone that becomes deadly when the stomper is inside it while moving toward this zone's
 * side. It then kills player1 once and destroys physics boxes until the stomper leaves.
 */
using UnityEngine;

public class StomperDeathZoneScript : MonoBehaviour {

	public bool deathZoneActive;
	bool playerKilled;
	int deathZonePos;
	
	bool goingDown = true;
	
	public void setGoingDown(bool directionDown) {
		goingDown = directionDown;
	}
	
	public void setDeathZonePosition(int pos) {
		deathZonePos = pos;
	}
	
	void OnTriggerStay(Collider otherObject) {
		
		//check if it can activate
		if(goingDown == true && deathZonePos == 2 && otherObject.gameObject.tag == "stomper") {
			deathZoneActive = true;
		}else if(goingDown == false && deathZonePos == 1 && otherObject.gameObject.tag == "stomper") {
			deathZoneActive = true;
		}
		
		//kill player if possible
		if(deathZoneActive==true && playerKilled == false && otherObject.gameObject.tag == "player1") {
			
			// Nothing in this class clears playerKilled, so each zone kills the player at most
			// once.
			playerKilled = true;
			PlayerMouseScript player = otherObject.GetComponent<PlayerMouseScript>();
			
			player.KillPlayer();
		
		}else if(deathZoneActive==true && otherObject.gameObject.tag == "physicsBox") {
			//destroy box
			Destroy(otherObject.gameObject);
		}
		
	}
	
	void OnTriggerExit(Collider otherObject) {
		
		if(otherObject.gameObject.tag == "stomper") {
			deathZoneActive = false;
		}
		
	}
}
