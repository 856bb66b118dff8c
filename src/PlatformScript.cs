/*
 * One-way platform: the collider turns solid when an entering object is at or above the platform's
 * y, so objects pass through from below.
 */
using UnityEngine;

public class PlatformScript : MonoBehaviour 
{
	private Transform character; 
	
	//---------------------------------------------------------
	private void OnTriggerEnter(Collider otherObject) 
	{
		character = otherObject.transform;		
		if (character.position.y >= transform.position.y)
		{
			collider.isTrigger = false;
		}
	}
	
	//---------------------------------------------------------
	void Update()
	{
		if (collider.isTrigger == false)
		{
			// Goes back to trigger mode once the tracked object drops below the platform or is
			// destroyed.
			if (!character || character.position.y < transform.position.y)
			{
				collider.isTrigger = true;
			}
		}
	}
}
