/*
 * Drops logs forever: each cycle plays audio, runs the particle emitter for half a second, spawns
 * a log turned 90 degrees about x as a trigger, makes it solid half a second later, adds torque,
 * then waits spawnInterval.
 */
using UnityEngine;
using System.Collections;

public class FallingLogInstantiator : MonoBehaviour {
	public Transform log;
	public Transform particles;
	private Transform tempLog;
	private Transform tempParticle;
	    
	public float spawnInterval = 5.0f;
	private Quaternion rot = Quaternion.identity;
    
	void Start()
	{
		tempParticle = Instantiate(particles, transform.position, transform.rotation) as Transform;
		
        StartCoroutine( DropLog() );
    }
    
    IEnumerator DropLog()
	{
        while(true) 
		{
			audio.Play();
			tempParticle.particleEmitter.emit = true;
			
            yield return new WaitForSeconds(0.5f);
			tempParticle.particleEmitter.emit = false;
			
			rot.eulerAngles = new Vector3(90, 0, 0);
			tempLog = Instantiate(log, transform.position, rot) as Transform;
            // As a trigger for its first half second, the new log passes through other colliders
            // instead of colliding with them.
            tempLog.collider.isTrigger = true;
			yield return new WaitForSeconds(0.5f);
			tempLog.collider.isTrigger = false;
			tempLog.rigidbody.AddTorque(new Vector3(Random.Range(-2f, -2f), Random.Range(-2f, -2f), Random.Range(-2f, -2f)));
            yield return new WaitForSeconds(spawnInterval); 
        }
    }
}
