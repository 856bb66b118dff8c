/*
 * Waits startDelay seconds, then loops forever. Each pass plays a sound, emits one particle burst
 * from the fireBreathing child, spawns the fireball prefab at the machine's x and y with z forced
 * to 0, and passes it shootDir, speed and life.
 */
using UnityEngine;
using System.Collections;

public class FireballMachine : MonoBehaviour 
{

	public float startDelay;
	public float timeBetweenFireballs = 2.0f;
	public Transform fireBallPrefab;
	
	public float fireballSpeed = 1.0f;
	public float fireballLife = 1.0f;
	public int shootDir = 1;
	
	private Transform tempFireball;
	private Transform fireBreathing;
	
	//------------------------------------------------------
	private IEnumerator Start()
	{
		fireBreathing = transform.Find("fireBreathing");
		yield return new WaitForSeconds(startDelay);
		StartCoroutine("ShootFireball");
	}
	
	//------------------------------------------------------
	private IEnumerator ShootFireball()
	{
		while(true) 
		{
			audio.Play();
			fireBreathing.particleEmitter.Emit();
			tempFireball = Instantiate(fireBallPrefab, new Vector3(transform.position.x, transform.position.y, 0.0f), Quaternion.identity) as Transform;
			tempFireball.GetComponent<FireBallScript>().InitFireball(shootDir, fireballSpeed, fireballLife);
			
			// Sets the firing period, so with the default of 2.0 a fireball spawns every two
			// seconds.
			yield return new WaitForSeconds(timeBetweenFireballs);
		}
	}
}
