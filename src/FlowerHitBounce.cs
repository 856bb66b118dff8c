/*
 * Whenever the player1 object collides with this object, this plays a sound and plays the
 * FlowerBounce animation once on the sibling flower.
 */
using UnityEngine;

public class FlowerHitBounce : MonoBehaviour 
{
	private Transform flower;
	
	void Start () 
	{
		flower = transform.parent.Find("flower");
		flower.animation.wrapMode = WrapMode.Once;
	}

	void OnCollisionEnter(Collision otherObject) 
	{
		if (otherObject.gameObject.tag == "player1")
		{
			audio.Play();
			flower.animation.Play("FlowerBounce", PlayMode.StopAll);
		}
	} 
}
