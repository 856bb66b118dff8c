using UnityEngine;
using System.Collections;

public class GeneralEnemyScript : MonoBehaviour {

	public string animationTransformName;
	Transform animationTransform;
	
	public float speed = 3.0f;
	public float animationSpeed = 1.0f;
	
	public float smooth = 2.0f; 
	public bool alive = true;
	
	public int walkDirection = 1;
	public float walkMinX = -1.0f;
	public float walkMaxX = -1.0f;
	public float hitDistanceSides = 0.1f;	//detect collision with wall
	public float hitDistanceGround = 1.0f;
	public float groundOffset = 0.1f;
	float currentFallSpeed;
	float maxFallSpeed = -20.0f;

	public Transform deathParticle;
	public Transform deathParticle2;
	Transform tempParticle;
	Transform tempParticle2;
	
	[HideInInspector]
	public float randomDir;	//move left or right
	float deathCounter;
	
	public AudioClip SoundDeath;
	
	void Start () {
		//set a random x direction for death movement
		randomDir = Random.Range(-1.0f, 1.0f);
		
		// The child named by animationTransformName must exist with a "walk" animation, or Start
		// throws.
		animationTransform = transform.Find(animationTransformName);
		animationTransform.animation.wrapMode = WrapMode.Loop;
		animationTransform.animation["walk"].speed = animationSpeed;
		animationTransform.animation.Play("walk", PlayMode.StopAll);
		
		//flip enemy if start direction is left
		if(walkDirection == -1) {
			animationTransform.rotation = Quaternion.Euler(new Vector3(0,-90,0));
		}
	}
	
	
	void FixedUpdate () {
		
		if(!alive) {
			return;
		}
		
		Vector3 dir = transform.TransformDirection(Vector3.down);
		Vector3 dirLeft = transform.TransformDirection(Vector3.left);
		Vector3 dirRight = transform.TransformDirection(Vector3.right);
		RaycastHit hit;
		
		//out of left bounds	
		if(transform.position.x<walkMinX) {
			transform.position = new Vector3(walkMinX, transform.position.y, transform.position.z);
			TurnAround(); 
				
		}else if(transform.position.x>walkMaxX) { //out of right bounds
			transform.position = new Vector3(walkMaxX, transform.position.y, transform.position.z);
			TurnAround(); 
			
		}else if(Physics.Raycast(transform.position, dirLeft, out hit) && hit.distance < hitDistanceSides) {
			//check for collision on the left
			if(hit.distance < hitDistanceSides && hit.collider.tag != "player1" && hit.collider.gameObject.tag != "physicsBox") {
				// Pushes the enemy out by hitDistanceSides so the same wall does not turn it again
				// next step.
				transform.position = new Vector3(transform.position.x + hitDistanceSides, transform.position.y, transform.position.z);
				//rotate 180
				TurnAround();
			}
			
			
		
		
		
		}else if(Physics.Raycast(transform.position, dirRight, out hit)) {
			//check for collision on the right
			if(hit.distance < hitDistanceSides && hit.collider.tag != "player1" && hit.collider.gameObject.tag != "physicsBox") {
				transform.position = new Vector3(transform.position.x - hitDistanceSides, transform.position.y, transform.position.z);
				//rotate left
				TurnAround();
			}
					
		}
		
		//move along the curved ground
		if(Physics.Raycast (transform.position, dir, out hit)) {
			
			// Ignored surfaces count as no ground, so the enemy falls through them.
			if(hit.collider.tag != "deathZone" && hit.collider.tag != "player1" && hit.collider.gameObject.tag != "enemy" && hit.collider.gameObject.tag != "physicsBox") {
				
				float distanceToTheGround = hit.distance;
				if(distanceToTheGround < hitDistanceGround) {
					
					// Landing resets the fall speed so the next fall starts from rest.
					currentFallSpeed = 0;
					
					// Rotate the object so that the y-axis follows the normal of the terrain
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.FromToRotation(Vector3.up, hit.normal), Time.deltaTime * smooth);
					
					// Move the character's y-position to the collision point with the terrain
					transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y-distanceToTheGround+groundOffset, transform.localPosition.z);
			
					//move the enemy
					transform.Translate (Vector3.right * walkDirection * Time.deltaTime * speed);
				}else {
					EnemyFalling();
				}
			}else {
				EnemyFalling();
			}
		
		}else{
			//enemy falls down if not on the ground
			EnemyFalling();
		}
		
	}
	
	//rotate enemy for left/right movement
	void TurnAround() {
		
		if(walkDirection == 1) {
			walkDirection = -1;
			// Turning only rotates the model; the walk uses walkDirection, not the body rotation.
			animationTransform.localRotation = Quaternion.Euler(new Vector3(0,270,0));
		}else{
			walkDirection = 1;
			animationTransform.localRotation = Quaternion.Euler(new Vector3(0,90,0));
		}
	}
	
	void EnemyFalling() {
		
		//acelerate falling speed
		if(currentFallSpeed > maxFallSpeed) {
			// Fall speed grows by 0.3 per physics step down to maxFallSpeed, about 67 steps from
			// rest.
			currentFallSpeed = currentFallSpeed - 0.3f;
		}
		// While falling the enemy keeps drifting at half walk speed.
		transform.Translate(new Vector3(speed * Time.deltaTime * walkDirection * 0.5f, currentFallSpeed * Time.deltaTime, 0));
	}
	
	public void KillEnemy() {
		
		// Guards against a second kill from the hit area and the body trigger firing together.
		if(!alive) {
			return;
		}
		alive = false;
		
		//stop walk sound
		if(audio.isPlaying) {
			audio.Stop();
		}
		AudioSource.PlayClipAtPoint(SoundDeath, Camera.main.transform.position);
		

		tempParticle = Instantiate(deathParticle, transform.position, transform.rotation) as Transform;
		tempParticle2 = Instantiate(deathParticle2, transform.position, transform.rotation) as Transform;
	
		//reset some variables
		currentFallSpeed = Random.Range(4.0f,5.0f);
		maxFallSpeed = -20;
		// Moves toward the camera on z so the corpse falls in front of the level geometry.
		transform.position = new Vector3(transform.position.x, transform.position.y, -5);
		
		//start falling until the enemy is destroyed
		StartCoroutine(DropEnemy());
	}
	
	IEnumerator DropEnemy() {
		
		while(true) {
			
			deathCounter = deathCounter + Time.deltaTime;
			if(deathCounter>4.0f) {
				Destroy(gameObject);
			}
			
			//acelerate falling speed
			if(currentFallSpeed > maxFallSpeed) {
				// Gravity of 9 units per second squared, clamped at maxFallSpeed.
				currentFallSpeed = currentFallSpeed - 9.0f * Time.deltaTime;
			}
			
			//falling
			transform.Translate(new Vector3(randomDir * Time.deltaTime, currentFallSpeed * Time.deltaTime, 0));
			yield return null;
		}
		
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag=="player1" && alive==true) {
			PlayerMouseScript player = other.GetComponent<PlayerMouseScript>();
			// Touching the body kills a mortal player; an immortal player kills the enemy instead.
			if(player.immortalActive == false) {
				player.KillPlayer();
				StartCoroutine ("BringToLife");
			}else {
				KillEnemy();
			}
			// Clears alive in both branches so it does not trigger again at once; BringToLife
			// restores it 1 s after a player kill.
			alive = false;

		}
	}
	
	IEnumerator BringToLife() {
		yield return new WaitForSeconds(1.0f);
		alive = true;
	}
		
}
