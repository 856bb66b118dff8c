/*
 * While the player1 object touches the log and is no more than one unit below it, this moves it
 * 0.1 down on each contact step and sets its z to 0.3 less than the log's. When the player leaves,
 * it jumps to orginalPos.
 */
using UnityEngine;

public class RollingLogScript : MonoBehaviour {

	private Transform mouse;
	public Transform orginalPos;
	
	
	private void Start() 
	{	
	}
	
	void OnCollisionStay(Collision other) 
	{
		if(other.gameObject.tag == "player1")
		{
			mouse = other.gameObject.transform;
			print("osuu osuu!");
			Vector3 desiredPosition;
			desiredPosition= transform.position;
			desiredPosition.y = transform.position.y-1;
			print("haluttu positio: " + desiredPosition);
			if(mouse.position.y >= desiredPosition.y)
			{
				print(mouse.position);
				mouse.position = new Vector3(mouse.position.x, mouse.position.y-0.1f, transform.position.z-0.3f);
			}
		}
	}
	
	void OnCollisionExit (Collision other)
	{
		if(other.gameObject.tag == "player1")
		{
		mouse.position = orginalPos.position;	
		}
	}
		
	void Update () 
	{
	}
}
