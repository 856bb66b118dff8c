/*
 * Makes a one-way platform: the collider stays a trigger until player1 enters at or above the
 * platform's y, then turns solid so the player can stand on it. It becomes a trigger again when
 * the player leaves or drops below. While on top the player sits just in front of the platform's
 * z, and goes back to z 0 on leaving.
 */
using UnityEngine;

public class JumpThroughPlatform : MonoBehaviour
{
	Transform mouse;
	
	void OnTriggerEnter(Collider otherObject)
	{
		if (otherObject.gameObject.tag == "player1")
		{
			mouse = otherObject.gameObject.transform;
			if (mouse.position.y >= transform.position.y)
			{
				mouse.position = new Vector3 (mouse.position.x, mouse.position.y, transform.position.z + 0.1f);
				collider.isTrigger = false;
			}
		}
	}
	
	void OnCollisionEnter(Collision otherObject)
	{
		if (otherObject.gameObject.tag == "player1")
		{
			mouse = otherObject.gameObject.transform;
			if (mouse.position.y >= transform.position.y)
			{
				mouse.position = new Vector3 (mouse.position.x, mouse.position.y, transform.position.z + 0.1f);
			}
		}
	}
	
	void OnCollisionExit(Collision otherObject)
	{
		if (otherObject.gameObject.tag == "player1")
		{
			collider.isTrigger = true;
			mouse.position = new Vector3 (mouse.position.x, mouse.position.y, 0);
		}
	}
	
	void Update ()
	{
		if (!collider.isTrigger)
		{
			if (mouse.transform.position.y < transform.position.y)
			{
				collider.isTrigger = true;
			}
		}
	}
}
