/*
 * Runs the same cycle as FallingLogInstantiator, but each rock gets a random rotation and rocks
 * drop only while the player is within 30 units; farther away the loop just waits spawnInterval
 * and checks again.
 */
using UnityEngine;
using System.Collections;

public class FallingRockInstantiator : MonoBehaviour {
	public Transform rock;
	public Transform particles;
	private Transform tempRock;
	private Transform tempParticle;
	private float distanceBetween;
	private Transform mouse;
	
	public float spawnInterval = 5.0f;
	private Quaternion rot = Quaternion.identity;
    
	void Start()
	{
		// The player object must exist at this path when Start runs.
		mouse = GameObject.Find("PlayerWithCameraAndLight/PlayerMouseCharacter").GetComponent<Transform>();
		
		tempParticle = Instantiate(particles, transform.position, transform.rotation) as Transform;
		
        StartCoroutine( DropRock() );
    }
    
    IEnumerator DropRock()
	{
        while(true) 
		{
			if(mouse != null) 
			{
				distanceBetween = Vector3.Distance(transform.position, mouse.position);
			} 

			// If the player has been destroyed, distanceBetween keeps its last value, zero before
			// any measurement, so rocks keep dropping.
			if(distanceBetween > 30) {

					yield return new WaitForSeconds(spawnInterval);

			} else {

					audio.Play();
					tempParticle.particleEmitter.emit = true;

		            yield return new WaitForSeconds(0.5f);
					tempParticle.particleEmitter.emit = false;
			
					// Each axis gets a random angle from 0 to 180 degrees.
					rot.eulerAngles = new Vector3(Random.Range(0f, 180f), Random.Range(0f, 180f), Random.Range(0f, 180f));
					tempRock = Instantiate(rock, transform.position, rot) as Transform;
		            tempRock.collider.isTrigger = true;
					yield return new WaitForSeconds(0.5f);
					tempRock.collider.isTrigger = false;
					tempRock.rigidbody.AddTorque(new Vector3(Random.Range(-2f, -2f), Random.Range(-2f, -2f), Random.Range(-2f, -2f)));
					yield return new WaitForSeconds(spawnInterval); 
		        }
		}
    }
}
