/*
 * A bomb that explodes explodeAfter seconds after Start, blinking between two colours over the
 * last 30 percent of that time. The first player to enter its trigger is remembered. At the blast
 * that player dies if within 2.4 units, and the parent object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class BombKiwiExplode : MonoBehaviour {
	
	public Transform roboModel;
	public Transform exploParticle;
	public Transform exploParticle2;
	private Transform tempParticle;
	private Transform tempParticle2;
	
	public float explodeAfter = 10.0f;
	
	private float startBlink = 7.0f;
	
	public Color[] colors = new Color[2]; 
	
	private bool triggered = false;
	private Transform player;
	private float distanceBetween;
	
	private PlayerMouseScript mouseScript;
	
	void Start () {		
		roboModel = transform.parent.Find("roboKiwiBomb/bombDude");
		
		// With the default 10 seconds, blinking starts at 7 seconds and swaps colours every 0.1
		// seconds.
		startBlink = explodeAfter * 0.7f;
		StartCoroutine("BlinkEnemy");
		StartCoroutine("BlowEnemyUp");
	}
	
	IEnumerator BlinkEnemy() {
		yield return new WaitForSeconds(startBlink);
		while(true){
		
			roboModel.renderer.material.color = colors[0];		
			yield return new WaitForSeconds(0.1f);
			roboModel.renderer.material.color = colors[1];
			yield return new WaitForSeconds(0.1f);		
		}		
	}
	
	void OnTriggerEnter(Collider other) {
		
		// triggered latches on the first entry and is never cleared, so a player who walks away is
		// still distance-checked.
		if(other.gameObject.tag == "player1" && !triggered){
			triggered = true;
			player = other.gameObject.transform;
			mouseScript = other.GetComponent<PlayerMouseScript>();
		}
		
	}
	
	IEnumerator BlowEnemyUp() {
		yield return new WaitForSeconds(explodeAfter);
		tempParticle = Instantiate(exploParticle, transform.position, transform.rotation) as Transform;
		tempParticle.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		tempParticle2 = Instantiate(exploParticle2, transform.position, transform.rotation) as Transform;
		tempParticle2.localScale = new Vector3(2.0f, 2.0f, 2.0f);
		
		if(triggered){
			distanceBetween = Vector3.Distance(transform.position, player.position);
			if(distanceBetween < 2.4){
				mouseScript.KillPlayer(0.0f);
			}
		}
				
		Destroy(transform.parent.gameObject);
		
	}
}
