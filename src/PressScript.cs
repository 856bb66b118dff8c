using UnityEngine;
using System.Collections;
using System.Linq;

public class PressScript : MonoBehaviour {

	
	RaycastHit hitDown, hitUp;
	public float speedUp = 2.0f;
	public float speedDown = 10.0f;
	
	
	public float waitUpTime = 1.0f;
	public float waitDownTime;
	

	
	bool pressingMouseUp;
	bool pressingMouseDown;
	
	bool movingUp = false;
	bool movingDown = false;
	
	Transform pressObject;
	
	bool playerKilled;
	
	
	void Start () {
		// The press waits waitUpTime, then starts moving down.
		StartCoroutine("WaitUp");
		pressObject = transform.parent.Find("pressObject");
		
		
	}
	
	IEnumerator WaitUp() {
		yield return new WaitForSeconds(waitUpTime);
		movingDown = true;
		
	}
	
	IEnumerator WaitDown() {
		yield return new WaitForSeconds(waitDownTime);
		movingUp = true;
		
	}
	
	void FixedUpdate () {
		
		//move up
		if(movingUp == true) {
			transform.Translate(Vector3.up * speedUp * Time.deltaTime);
		}
		
		//move down
		if(movingDown == true) {
			transform.Translate(-Vector3.up * speedDown * Time.deltaTime);
		}
		
		// The visible press object follows this transform only on y.
		pressObject.position = new Vector3(pressObject.position.x, transform.position.y, pressObject.position.z);
		
		
		//angajar o bala na cabeca do player quando o slider esta em baixo
		hitDown = NearestPastPlayer(-Vector3.up);
		if(hitDown.collider != null) {
			
			// Solid non-player geometry within 2 units below means the press is about to close.
			if(hitDown.collider.isTrigger == false) {
				if(hitDown.distance < 2) {
					
					
					pressingMouseDown = true;
					
				}else {
					pressingMouseDown = false;
				}
			}else {
				pressingMouseDown = false;
			}
			
		}else {
			
			pressingMouseDown = false;
		}
		
		//angajar o bala na cabeca do main2 quando o slider esta em baixo
		hitUp = NearestPastPlayer(Vector3.up);
		if(hitUp.collider != null) {
			
			if(hitUp.collider.isTrigger == false) {
				if(hitUp.distance < 2) {
					
					
					pressingMouseUp = true;
					
				}else {
					pressingMouseUp = false;
				}
			}else {
				pressingMouseUp = false;
			}
			
		}else {
			
			pressingMouseUp = false;
		}
	}
	
	void OnTriggerStay(Collider otherObject) {
		
		if(playerKilled == true) {
			return;
		}
		
		//if enter to kill the player
		if(otherObject.gameObject.tag == "player1") {
			// The player dies only while the press is closing on something, not simply from
			// touching it.
			if(pressingMouseUp == true || pressingMouseDown == true) {
				playerKilled = true;
				PlayerMouseScript player = otherObject.GetComponent<PlayerMouseScript>();
				
				player.KillPlayer();
				
				// Blocks repeat kills for 1 s.
				StartCoroutine ("EnablePress");
			}
		}
		
	}
	
	// The nearest hit along the ray that is not the player, so one under or on the press does not
	// hide what it closes on. No hit has a null collider.
	RaycastHit NearestPastPlayer(Vector3 direction) {
		return Physics.RaycastAll(transform.position, direction).Where(h => h.collider.gameObject.tag != "player1").OrderBy(h => h.distance).FirstOrDefault();
	}
	
	IEnumerator EnablePress() {
		yield return new WaitForSeconds(1.0f);
		playerKilled = false;
	}
	
	void OnTriggerEnter(Collider otherObject) {
		// Any trigger contact near an end stops the motion and starts the wait before reversing.
		if(pressingMouseUp == true) {
						
			pressingMouseUp = false;
			movingUp = false;
			StartCoroutine("WaitUp");
		}
		
		if(pressingMouseDown == true) {
			
			pressingMouseDown = false;
			movingDown = false;
			// The sound plays only when the press lands at the bottom.
			audio.Play();
			StartCoroutine("WaitDown");
		}
	}
}
