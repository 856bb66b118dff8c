using UnityEngine;
 
/// <summary>
/// Carries the player by parenting on contact and moves this object's parent instead of itself once
/// the player has stood on it.
/// </summary>
public class BeamSpecialScript : MonoBehaviour {
 
	public Vector3 moveStart;
	public Vector3 moveEnd;
	private Vector3 moveAmount;
	public float moveSpeed = 1;
	public float moveDirection = 1;
	public bool allowmove;
 
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "player1")
		{
		   // Parenting makes the player move with the beam without needing extra friction.
		   other.transform.parent = transform;
		}
	}
	
	void OnCollisionExit(Collision other)
	{
		if(other.gameObject.tag == "player1")
		{
		   other.transform.parent = null;
		}
	}
	
	void OnCollisionStay(Collision other)
	{
		if(other.gameObject.tag == "player1")
		{
		   // allowmove is never cleared, so once triggered the beam keeps moving after the player
		   // leaves.
		   allowmove = true;
		}
	}

	void Update () {
		
		// Requires a parent; without one every movement branch throws.
		Transform parent = transform.parent;
	
		
		if(allowmove == true)
		{
			if(moveEnd.x == moveStart.x) // movement along the y axis
			{
			  	moveAmount.y = moveDirection * moveSpeed * Time.deltaTime;
				// This uses >= so a direction of 0 counts as forward here, unlike the other
				// branches.
				if(moveDirection >= 0){
					// The vertical branch checks the parent's position, while the horizontal and
					// diagonal branches check this object's own position.
					if(parent.position.y >= moveEnd.y){  // checks end position
						moveDirection = -1;                  // reverses direction
			        }
				}else if(moveDirection < 0){
					if(parent.position.y <= moveStart.y){ // checks start position
						moveDirection = 1;                   // reverses direction
			        }
				}
				
				// The parent is moved in its local space, and this object and any parented player
				// follow it.
				parent.Translate(moveAmount);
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
				
				parent.Translate(moveAmount);
			}
			else // movement along the x-y axis
			{
			  	moveAmount.y = moveDirection * moveSpeed * Time.deltaTime;
			  	moveAmount.x = moveDirection * moveSpeed * Time.deltaTime;
				if(moveDirection > 0){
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
				
				parent.Translate(moveAmount);
			}
		}
	}
}
