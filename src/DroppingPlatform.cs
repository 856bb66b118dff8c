/*
 * Drops this platform when player1 lands on it: half a second later its sprite animation plays, a
 * second after that physics takes over, and twenty seconds later it snaps back to its start pose,
 * kinematic and unanimated, ready to drop again.
 */
using UnityEngine;
using System.Collections;

public class DroppingPlatform : MonoBehaviour {
	
	private SpriteAnimationScript spriteScript;
    private bool blockFalling = false;
	
	private Vector3 startPos;
	private Quaternion startRot;
	
	// Use this for initialization
	void Start () {
		spriteScript = transform.GetComponent<SpriteAnimationScript>();
		
		startPos = transform.position;
		startRot = transform.rotation;
	}
	
	IEnumerator DropBox()
	{
		yield return new WaitForSeconds(0.5f);
		
		spriteScript.animating = true;
		
		yield return new WaitForSeconds(1f);
		
		rigidbody.isKinematic = false;
		rigidbody.WakeUp();
		
		yield return new WaitForSeconds(20f);
		
		rigidbody.isKinematic = true;
		transform.position = startPos;
		transform.rotation = startRot;
		spriteScript.animating = false;
		
		spriteScript.StopAnimation();
		blockFalling = false;
	}
	
	void OnCollisionEnter(Collision otherObject)
	{
		// A landing while a drop sequence runs starts no other one.
		if(otherObject.gameObject.tag == "player1" && !blockFalling)
		{
			blockFalling = true;
			// Each drop picks a fresh frame rate between 4 and 7.
			spriteScript.framesPerSecond = Random.Range(4f, 7f);
			
			StartCoroutine(DropBox());
		}
	}
}
