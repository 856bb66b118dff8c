using UnityEngine;
 
/// <summary>
/// Moves back and forth between moveStart and moveEnd in world space at moveSpeed units per second.
/// </summary>
public class BeamScript : MonoBehaviour {
 
	public Vector3 moveStart;
	public Vector3 moveEnd;
	private Vector3 moveAmount;
	public float moveSpeed = 1;
	public float moveDirection = 1;
 
	void Update () {
		// Matching x values mean a vertical path; if y also matches, this branch still runs.
		if(moveEnd.x == moveStart.x) // movement along the y axis
		{
		  	// Translate works in local space, so a rotated beam moves along its own axes while the
		  	// limits are checked in world space.
		  	moveAmount.y = moveDirection * moveSpeed * Time.deltaTime;
			if(moveDirection > 0){
				if(transform.position.y >= moveEnd.y){  // checks end position
					moveDirection = -1;                  // reverses direction
		        }
			}else if(moveDirection < 0){
				if(transform.position.y <= moveStart.y){ // checks start position
					moveDirection = 1;                   // reverses direction
		        }
			}
			
			// The step is applied after the limit check, so the beam overshoots each end by up to
			// one frame.
			transform.Translate(moveAmount);
		}
		else if(moveEnd.y == moveStart.y) // movement along the x axis
		{
		  	moveAmount.x = moveDirection * moveSpeed * Time.deltaTime;
			if(moveDirection > 0){
				if(transform.position.x >= moveEnd.x){  // checks end position
					moveDirection = -1;                  // reverses direction
		        }
			}else if(moveDirection < 0){
				if(transform.position.x <= moveStart.x){ // checks start position
					moveDirection = 1;                   // reverses direction
		        }
			}
			
			transform.Translate(moveAmount);
		}
		else // movement along the x-y axis
		{
		  	// Diagonal motion uses equal x and y steps, so it follows 45 degrees whatever the end
		  	// points are.
		  	moveAmount.y = moveDirection * moveSpeed * Time.deltaTime;
		  	moveAmount.x = moveDirection * moveSpeed * Time.deltaTime;
			if(moveDirection > 0){
				// Both x and y must pass the end before reversing; if the path is not 45 degrees
				// one axis overshoots until the other arrives.
				if(transform.position.x >= moveEnd.x){  // checks end position
				   if(transform.position.y >= moveEnd.y){
						moveDirection = -1;                  // reverses direction
					}
		        }
			}else if(moveDirection < 0){
				if(transform.position.x <= moveStart.x){ // checks start position
					if(transform.position.y <= moveStart.y){
						moveDirection = 1;                   // reverses direction
					}
		        }
			}
			
			transform.Translate(moveAmount);
		}
	}
}
