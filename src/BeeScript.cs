/*
 * A bee idles until the player enters its own trigger. It then flies sideways with a cosine bob
 * and is destroyed once past diePosition. KillEnemy marks it dead, spawns death effects and starts
 * DropEnemy, which makes it hop, fall and drift until destroyed. The child trigger scripts read
 * the public alive flag to decide whether the player or the bee dies.
 */
using UnityEngine;
using System.Collections;

	
public class BeeScript : MonoBehaviour {	
	
	
	public Transform deathParticle;
	public Transform deathParticle2;
	private Transform tempParticle;
	private Transform tempParticle2;
	public AudioClip SoundDeath;
	
	public float floatSpeed = 1.0f;        // Speed by which the enemy will move up and down
	public float floatAmplitude = 5.0f;    // Height of the float movement of the enemy
	
	public int flyDirection = -1;
	public float flySpeed = 0.2f;
	public float diePosition = -10.0f;
	
	private float currentFallSpeed;
	private float maxFallSpeed = -20.0f;	
	private float deathCounter = 0.0f;
	
	private bool isActive = false;
	public bool alive = true;
	
	private float randomDir;
	
	private Transform animationTransform;
	
	void Start () {
		randomDir = Random.Range(-1.0f, 1.0f);
		
		animationTransform = transform.Find("bee");
		animationTransform.animation.wrapMode = WrapMode.Loop;		
		animationTransform.animation.Play("BeeFloatAnimation", PlayMode.StopAll);
		
		if(flyDirection == -1){
			// A flyDirection of -1 turns the bee 180 degrees about Y to face left; other values
			// keep the authored rotation.
			transform.rotation = Quaternion.Euler(new Vector3(0.0f, -180f, 0.0f));
		}
	}
	
	void Update () {
		if(isActive && alive){
			
			float cycle = Time.time / floatSpeed * 2 * Mathf.PI;
			
			float verticalSpeed = Mathf.Cos(cycle) * floatAmplitude;
			
			// Multiplying by 60 scales per-frame step sizes into per-second motion, e.g. flySpeed
			// 0.2 moves 12 units a second.
			transform.position = new Vector3(transform.position.x + flySpeed * flyDirection * Time.deltaTime * 60.0f, transform.position.y + verticalSpeed * Time.deltaTime * 60.0f, transform.position.z);
		
			// diePosition must lie ahead in the flight direction; a flyDirection other than -1 or
			// 1 never despawns here.
			if(flyDirection == -1){
				if(transform.position.x < diePosition){
					Destroy( gameObject );
				}
			}
			if(flyDirection == 1){
				if(transform.position.x > diePosition){
					Destroy( gameObject );
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider otherObject) {
		if(otherObject.gameObject.tag == "player1"){
			isActive = true;
		}
	}
	
	public void KillEnemy(){
		
		// Repeat calls return here, so effects and the coroutine start once only.
		if(!alive)
		return;
		
		alive = false;		
		
		if(audio.isPlaying) {
			audio.Stop();
		}
		AudioSource.PlayClipAtPoint(SoundDeath, Camera.main.transform.position);
		
		
		tempParticle = Instantiate(deathParticle, transform.position, transform.rotation) as Transform;
		tempParticle2 = Instantiate(deathParticle2, transform.position, transform.rotation) as Transform;
		
		// It starts rising at 3 to 4 units a second, then loses 9 a second down to -20, giving a
		// short hop before the fall.
		currentFallSpeed = Random.Range(3.0f, 4.0f);
		
		maxFallSpeed = -20.0f;
		// A z of -5 moves the falling bee in front of the scene.
		transform.position = new Vector3(transform.position.x, transform.position.y, -5.0f);
		
		StartCoroutine (DropEnemy());		
		
	}		
	
	IEnumerator DropEnemy() {
		while(true){			
			
			deathCounter += Time.deltaTime;
			
			// Removal comes after four seconds of falling.
			if(deathCounter > 4.0f){
				Destroy(gameObject);
			}
			
			if(currentFallSpeed > maxFallSpeed){
				currentFallSpeed -= Time.deltaTime * 9.0f;
			}
			transform.Translate(new Vector3(randomDir * Time.deltaTime,  currentFallSpeed * Time.deltaTime, 0), Space.World);
			
						
			yield return null;
		}
	}	
		
	
}
