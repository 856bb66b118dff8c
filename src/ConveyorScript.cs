/*
 * Sets up a conveyor's children once from one direction and speed: the HitArea push, the belt
 * texture scroll and both wheels' rotation, with the visual rates scaled by 100.
 */
using UnityEngine;

public class ConveyorScript : MonoBehaviour {
	public int direction = 1;
    public float speed = 0.5f;
	
	private Transform hitArea;	
	private Transform belt;
	private Transform wheelLeft;
	private Transform wheelRight;

	private ConveyorHitAreaScript hitAreaScript;
	private TextureOffsetScript beltScript;
	private RotationScript wheelLeftScript;
	private RotationScript wheelRightScript;
		

    void Start () {
		belt = transform.FindChild("conveyor/belt");
		wheelLeft = transform.FindChild("conveyor/wheelLeft");
		wheelRight = transform.FindChild("conveyor/wheelRight");
		
		
		// Assignment inside the condition: HitArea is optional, and without it the conveyor only
		// animates.
		if(hitArea = transform.FindChild("HitArea"))
		{
			hitAreaScript = hitArea.gameObject.GetComponent<ConveyorHitAreaScript>();
			hitAreaScript.setValues(direction, speed);
		}
		
		beltScript = belt.gameObject.GetComponent<TextureOffsetScript>();
		// For example direction 1 and speed 0.5 give a belt scroll of 50, and direction -1 gives
		// -50.
		beltScript.speedX = direction * speed * 100;
		
		wheelLeftScript = wheelLeft.gameObject.GetComponent<RotationScript>();
		wheelLeftScript.speed = speed*100;
		wheelLeftScript.reverse = direction != 1;

		wheelRightScript = wheelRight.gameObject.GetComponent<RotationScript>();
		wheelRightScript.speed = speed*100;
		wheelRightScript.reverse = direction != 1;
    }
}
