/*
 * Runs the level finish when the player1 object enters the trigger. It pins the player at the flag
 * and tells its PlayerMouseScript the level is done. Over the next three seconds it raises and
 * waves the flag, walks the player off screen, and shows the stats with a victory sound. The gear
 * on the flag starts spinning at the hit and slows to a stop.
 */
using UnityEngine;
using System.Collections;

public class LevelEndFLagScript : MonoBehaviour 
{
	private Transform flagPole;		
	private Transform gear;
	private int gearSpeed = 400;
	private bool playerHitFound;
	
	public AudioClip SoundVictory;
	
	
	//---------------------------------------------------------------
	void Start () 
	{
		flagPole = transform.Find("levelEndFlag");
		gear = flagPole.Find("endFlagGear");
		
		flagPole.animation["rise"].wrapMode = WrapMode.Once;
		flagPole.animation["wave"].wrapMode = WrapMode.Loop;
		
	}
	
	//---------------------------------------------------------------
	void Update () 
	{
		if (playerHitFound && gearSpeed > 0)
		{
			// gearSpeed drops by one each frame, so the spin slows and stops after 400 frames.
			gearSpeed--;
			gear.transform.Rotate(new Vector3(0,0,Time.deltaTime*-gearSpeed));
		}
	}
	
	//---------------------------------------------------------------
	private IEnumerator OnTriggerEnter(Collider otherObject) 
	{	
		if (otherObject.gameObject.tag == "player1")
		{
			otherObject.rigidbody.isKinematic = true;
			otherObject.transform.position = transform.position;
			audio.Play();

			PlayerMouseScript playerScript = otherObject.GetComponent<PlayerMouseScript>();
			playerScript.PlayerFinishedLevel();
			playerHitFound = true;
			
			yield return new WaitForSeconds(0.5f);
			
			flagPole.animation.Play("rise");
			flagPole.animation.CrossFadeQueued("wave", 0.3f, QueueMode.CompleteOthers);
			
			yield return new WaitForSeconds(1.5f);
			
			playerScript.WalkOffScreen();
			
			yield return new WaitForSeconds(1.0f);
			
			playerScript.RemovePlayerAndShowStats();
			audio.PlayOneShot(SoundVictory);
		}
	} 


}
