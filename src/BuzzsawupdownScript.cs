/*
 * Bounces the object vertically between moveStart.y and moveEnd.y each frame, but only when both
 * points share the same x.
 */
using UnityEngine;

public class BuzzsawupdownScript : MonoBehaviour {
	
	public Vector3 moveStart;
	public Vector3 moveEnd;
	private Vector3 moveAmount;
	public float moveSpeed = 1;
	public float moveDirection = 1;
	
	void Update() {
		
		if(moveEnd.x==moveStart.x) {
			moveAmount.y = moveDirection * moveSpeed * Time.deltaTime;
			
			
			if(moveDirection>0) {
				if(transform.position.y>=moveEnd.y) {
					// The check runs before the move, so one more step may pass the end.
					moveDirection=-1;
				}
			}
			
			else if(moveDirection<0) {
				if(transform.position.y<=moveStart.y) {
					moveDirection=1;
				}
			}
			transform.Translate(moveAmount);
		}
		
		
	}
}
