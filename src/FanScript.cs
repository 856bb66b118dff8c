/*
 * Lifts player1 inside this trigger with small upward impulses each physics step while its upward
 * speed is below 6.
 */
using UnityEngine;

public class FanScript : MonoBehaviour
{
    void OnTriggerStay(Collider otherObject)
	{
		if(otherObject.gameObject.tag == "player1")
		{
			if(otherObject.gameObject.rigidbody.velocity.y < 6)
			{
           		otherObject.gameObject.rigidbody.AddForce(Vector3.up * 0.1f, ForceMode.Impulse);
			}		
       	}
    }
}
