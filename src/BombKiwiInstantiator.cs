/*
 * Spawns the bomb prefab at this object's x and y with z forced to zero every spawnInterval
 * seconds, forever, playing this object's audio and passing bombDirection to each bomb's
 * GeneralEnemyScript.
 */
using UnityEngine;
using System.Collections;

public class BombKiwiInstantiator : MonoBehaviour {
	public Transform bomb;
	private Transform tempBomb;
	    
	public float spawnInterval = 5.0f;
	public int bombDirection = 1;
    
	void Start()
	{
        StartCoroutine( DropBomb() );
    }
    
    IEnumerator DropBomb() {
        while(true) {
			audio.Play();
			tempBomb = Instantiate(bomb, new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity) as Transform;
			tempBomb.GetComponent<GeneralEnemyScript>().walkDirection = bombDirection;
            yield return new WaitForSeconds(spawnInterval); 
        }
    }
}
