/*
 * Drives a stomper child between startY and endY, pausing at each end, and tells both death zones
 * the direction so only the approached zone can arm. Start first waits waitTimeStart, then finds
 * the children. Until then stomper is null and Update does nothing.
 */
using UnityEngine;
using System.Collections;

public class StomperScript : MonoBehaviour {

	public float startY;
	public float endY;
	
	public float speedDown;
	public float speedUp;
	
	public float waitTimeStart;
	public float waitTimeAtTheEnd;
	bool waiting = false;
	
	Transform stomper;
	Transform deathZoneUp;
	Transform deathZoneDown;
	
	StomperDeathZoneScript deathZoneUpScript;
	StomperDeathZoneScript deathZoneDownScript;
	
	
	bool goingDown = true;
	
	
	
	IEnumerator Start () {
		
		if(waitTimeStart>0) {
			yield return new WaitForSeconds(waitTimeStart);
		}
		
		stomper = transform.FindChild("StomperObject");
		deathZoneUp = transform.FindChild("DeathZoneUp");
		deathZoneDown = transform.FindChild("DeathZoneDown");
		
		deathZoneUpScript = deathZoneUp.gameObject.GetComponent<StomperDeathZoneScript>();
		deathZoneDownScript = deathZoneDown.gameObject.GetComponent<StomperDeathZoneScript>();
		
		deathZoneUpScript.setDeathZonePosition(1);
		deathZoneDownScript.setDeathZonePosition(2);
		
	}
	
	void Update () {
		
		//update stomper position
		if(waiting == false && stomper != null) {
			
			//ir para baixo
			if(goingDown == true) {
				
				// Looks ahead one step so the stomper never passes endY; the last partial step is
				// replaced by snapping to endY.
				if(stomper.position.y - Time.deltaTime * speedDown > endY) {
					stomper.transform.Translate(Vector3.down * Time.deltaTime * speedDown);
				}else {
					
					//play stomper sound when touches the bottom
					audio.Play();
					
					stomper.transform.position = new Vector3(stomper.transform.position.x, endY, stomper.transform.position.z);
					
					//fazer waitSeconds se for mais de 0
					if(waitTimeAtTheEnd>0) {
						// waiting blocks Update until waitTime ends; the direction still switches
						// in this same frame.
						StartCoroutine(waitTime());
					}			
					
					goingDown = false;
					
					// Both zones switch together, so on the way up only the upper zone, position
					// 1, can arm.
					deathZoneUpScript.setGoingDown(false);
					deathZoneDownScript.setGoingDown(false);
					
				}
			
			//ir para cima		
			}else {
				
				// Same look-ahead as the descent, clamped at startY.
				if(stomper.position.y + Time.deltaTime * speedUp < startY) {
					stomper.transform.Translate(Vector3.up * Time.deltaTime * speedUp);
				}else {
					stomper.transform.position = new Vector3(stomper.transform.position.x, startY, stomper.transform.position.z);
					if(waitTimeAtTheEnd>0) {
						StartCoroutine(waitTime());
					}
					
					goingDown = true;
					
					deathZoneUpScript.setGoingDown(true);
					deathZoneDownScript.setGoingDown(true);
					
					
				}
				
			}
			
		}
		
	}
	
	IEnumerator waitTime() {
		
		waiting = true;
		yield return new WaitForSeconds(waitTimeAtTheEnd);
		waiting = false;
		
	}
		
}
