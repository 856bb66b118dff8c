/*
 * When the object tagged player1 enters the trigger, this shows the hidden child light and plays a
 * sound, then stores this position in the player's PlayerMouseScript as its checkpoint.
 */
using UnityEngine;

public class CheckpointScript : MonoBehaviour 
{
	private Transform myLight;
	
	//---------------------------------------------------
	private void Start () 
	{
		myLight = transform.Find("checkLight");
		myLight.renderer.enabled = false;
	}
	
	//---------------------------------------------------
	private void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.tag == "player1") 
		{
			//turn on light and store position
			myLight.renderer.enabled = true;
			// Shifts the main texture by half its width so the other half of the texture shows.
			renderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
			audio.Play();
			
			PlayerMouseScript mouse = other.GetComponent<PlayerMouseScript>();
			mouse.checkpointReached = true;
			mouse.checkpointPosition = transform.position;
		}
	}
}
