using UnityEngine;

public class KiwiWalkScript : MonoBehaviour {

	public Camera cam;
	Vector3 screenLeftAsWorld;
	Vector3 screenRightAsWorld;
	
	public float speed = 3.0f;
	public float animationSpeed = 2.0f;
	
	public float smooth = 2.0f; //smoothes the model rotation
	
	void Start () {
		
		//get screen values
		screenLeftAsWorld = cam.ScreenToWorldPoint (new Vector3 (0, 0, cam.nearClipPlane));
		// Taken 20% past the right edge so the creature walks fully off screen before wrapping.
		screenRightAsWorld = cam.ScreenToWorldPoint (new Vector3 (Screen.width * 1.2f, 0, cam.nearClipPlane));
		
		//animation
		Transform animationTransform;
		animationTransform = transform.Find("bigKiwi");
		animationTransform.animation.wrapMode = WrapMode.Loop;
		animationTransform.animation["walk"].speed = animationSpeed;
		animationTransform.animation.Play("walk", PlayMode.StopAll);
		
		
		
	}
	
	
	void Update () {
			Vector3 dir = transform.TransformDirection(Vector3.down); 
		
			RaycastHit hit;
			
			//move along the curved ground
			if(Physics.Raycast (transform.position, dir, out hit)) {
					float distanceToTheGround = hit.distance;
				
					// Rotate the object so that the y-axis follows the normal of the terrain
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.FromToRotation(Vector3.up, hit.normal), Time.deltaTime * smooth);
					
					// Move the character's y-position to the collision point with the terrain
					transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y-distanceToTheGround+1, transform.localPosition.z);
			
					//move the enemy
					transform.Translate (Vector3.right * Time.deltaTime * speed);
				
				 	//if out of the screen right position
					if(transform.position.x > screenRightAsWorld.x) {
						// Respawns 10 units left of the screen so it walks back into view.
						transform.position = new Vector3(screenLeftAsWorld.x - 10.0f, transform.position.y, transform.position.z);
					}
			}
		
	}
}
