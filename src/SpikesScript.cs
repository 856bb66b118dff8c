/*
 * Spike trap that kills player1 on contact unless immortal. Timed spikes move between their placed
 * height and one unit below, with a looping coroutine flipping the flag that FixedUpdate follows.
 */
using UnityEngine;
using System.Collections;

public class SpikesScript : MonoBehaviour {

	public enum SpikeType
	{
		staticSpike = 0,
		timedSpike = 1
	}
	
	public SpikeType selectedType;
	float yVelocity;
	
	float startPos = 0.35f;
	float targetPos = -0.46f;
	bool spikesUp = true;
	public float smoothTime = 0.1f;
	
	bool playerKilled;

	public float startDelay;
	public float repeatTime = 4.0f;
	
	void Start () {
		// Replaces the default heights, so the travel is one unit below the placed local y.
		startPos = transform.localPosition.y;
		targetPos = transform.localPosition.y - 1;
		
		if(selectedType == SpikeType.timedSpike) {
			StartCoroutine(LoopAnimation());
		}
		
	}
	
	IEnumerator LoopAnimation() {
		
		yield return new WaitForSeconds(startDelay);
		
		while(true) {
			// Each wait is repeatTime, so with 4 the spikes rise at 4 s and sink again at 8 s
			// after startDelay.
			yield return new WaitForSeconds(repeatTime);
			spikesUp = false;
			
			if(audio != null) {
				audio.Play();
			}
			
			yield return new WaitForSeconds(repeatTime);
			spikesUp = true;
			
		}
		
		
	}
	
	void FixedUpdate () {
		
		if(selectedType == SpikeType.timedSpike) {
			
			//move spikes up
			if(spikesUp == true) {
				if(transform.localPosition.y > targetPos) {
					// Here spikesUp true lowers the spikes toward targetPos at 2 per second, along
					// the parent's axes.
					transform.Translate(Vector3.down * Time.deltaTime * 2.0f, transform.parent);
				}
				
			//move spikes down
			}else {
				
				if(transform.localPosition.y < startPos) {
					transform.Translate(Vector3.up * Time.deltaTime * 8.0f, transform.parent);
				
					//reset to start position
					if(transform.localPosition.y > startPos) {
						// Rising at 8 per second can overshoot, so the height is clamped to
						// startPos.
						transform.localPosition= new Vector3(transform.localPosition.x, startPos, transform.localPosition.z);
					}
					
				}
			}
			
		}
		
	}
	
	IEnumerator EnableSpikes() {
		
		yield return new WaitForSeconds(1.0f);
		playerKilled = false;
	}
	
	void OnTriggerEnter(Collider otherObject) {
		//if enter to kill the player
		
		if(playerKilled == true) {
			return;
		}
		
		
		if(otherObject.gameObject.tag == "player1") {
			// Set before the kill, so entries within the next second are ignored until
			// EnableSpikes clears it.
			playerKilled = true;
			PlayerMouseScript player = otherObject.GetComponent<PlayerMouseScript>();
			
			if(player.immortalActive == false) {
				player.KillPlayer();
			}
						
			StartCoroutine("EnableSpikes");
		}
		
	}
}
