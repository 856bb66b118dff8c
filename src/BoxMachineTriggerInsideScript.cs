/*
 * Tells the parent BoxMachineScript whether it is occupied: any rigidbody staying inside marks it
 * full, and any collider leaving marks it empty.
 */
using UnityEngine;

public class BoxMachineTriggerInsideScript : MonoBehaviour {
	
	BoxMachineScript parentScript;
	
	void Start()
	{
		parentScript = transform.parent.gameObject.GetComponent<BoxMachineScript>();
	}
	
	void OnTriggerStay(Collider other)
	{
		if(other.attachedRigidbody)
		{
			parentScript.setMachineEmpty(false);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		parentScript.setMachineEmpty(true);
	}
}
