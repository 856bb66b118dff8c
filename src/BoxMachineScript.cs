/*
 * Dispenses boxes: after an optional waitTime delay, a coroutine loops forever and, every
 * speedNewBox seconds while the player is within 30 units, spawns a random machineObjects prefab
 * with an optional sideways impulse. The hatch collider's isTrigger flag acts as a gate: solid
 * means the machine may spawn, and spawning makes it a trigger. setMachineEmpty, called from the
 * inside trigger, sets both machineEmpty and the hatch.
 */
using UnityEngine;
using System.Collections;

public class BoxMachineScript : MonoBehaviour {
    
	private Transform machineBox;
	public Transform[] machineObjects;
    public AudioClip sound;
	
	public float speedNewBox = 5.0f;
	public int horizontal = 0;// 0=no-force, 1=right, otherwise left
	public float horizontalForce = 0;
	public float waitTime = 0;
	private float distanceBetween;
	
	private Transform hatch;
	private bool machineReady = true;
	private bool machineEmpty = true;
	
	private Transform machine;
	private SpriteAnimationAltScript machineAnimation;
	private Transform mouse;
	
    IEnumerator Start() {
		
		mouse = GameObject.Find("PlayerWithCameraAndLight/PlayerMouseCharacter").GetComponent<Transform>();

        if(waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		// The coroutine starts before machine, machineAnimation and hatch are looked up, but it
		// first uses them only after its first wait, by which point Start has set them.
		StartCoroutine( createBox() );
		machine = transform.FindChild("boxMakingMachineModel");
		machineAnimation = machine.gameObject.GetComponent<SpriteAnimationAltScript>();
		
		hatch = transform.FindChild("Hatch");
		hatch.collider.isTrigger = false;
    }
	
	////////////////////////// getters and setters //////////////////////////
	
	public bool getMachineReady()
	{
		return machineReady;
	}
	
	public void setMachineReady(bool state)
	{
		machineReady = state;
	}
	
	public void setMachineEmpty(bool state)
	{
		machineEmpty = state;
		if(state == true)
		{
			hatch.collider.isTrigger = false;
		} else {
			hatch.collider.isTrigger = true;
		}
	}
    
	/////////////////////////////// creates a new box every x number of seconds ////////////////////////////
	
    IEnumerator createBox()
	{
        while(true) 
		{
			if(mouse != null) 
			{
				distanceBetween = Vector3.Distance(transform.position, mouse.position);
			} 
			
			// If the player transform is gone, distanceBetween keeps its last value, zero before
			// any measurement, so the machine counts as in range.
			if(distanceBetween > 30) {
				yield return new WaitForSeconds(speedNewBox);
			} else {
				yield return new WaitForSeconds(speedNewBox);
				// machineReady is forced true here, so the gate below in effect depends only on
				// machineEmpty and the hatch trigger state.
				machineReady = true;
				if(machineReady == true && machineEmpty == true && hatch.collider.isTrigger == false)
				{
					machineAnimation.StartAnimation();
					machineReady = false;
					machineEmpty = false;
					hatch.collider.isTrigger = true;
				
		            machineBox = Instantiate(machineObjects[Random.Range(0, machineObjects.Length)], transform.position, transform.rotation) as Transform;
		            if(horizontal > 0)
					{
						if(horizontal == 1)
						{
							machineBox.gameObject.rigidbody.AddForce(Vector3.right * horizontalForce, ForceMode.Impulse);
						} else {
							machineBox.gameObject.rigidbody.AddForce(Vector3.left * horizontalForce, ForceMode.Impulse);
						}
					}
		            audio.Play();
		
				}
			}
        }
    }
}
