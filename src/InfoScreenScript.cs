/*
 * While the player1 object is inside the trigger, this shows the tutorial named by spriteLabelName
 * through the player's mainScript, and it hides the tutorial when the player leaves.
 */
using UnityEngine;

public class InfoScreenScript : MonoBehaviour 
{
	public string spriteLabelName;
	private PlayerMouseScript mouseScript;
	
	private void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.tag == "player1") 
		{
			mouseScript = other.GetComponent<PlayerMouseScript>();
			mouseScript.mainScript.ShowTutorial(true, spriteLabelName);
			audio.Play();
		}
	}
	
	private void OnTriggerExit(Collider other) 
	{
		if (other.gameObject.tag == "player1") 
		{
			mouseScript = other.GetComponent<PlayerMouseScript>();
			mouseScript.mainScript.ShowTutorial(false);
		}
	}
}
