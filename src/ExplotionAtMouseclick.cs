using UnityEngine;

public class ExplotionAtMouseclick : MonoBehaviour {
	
	void Start () {
		// The list is taken once here, so rigidbodies created later never receive the explosion.
		rigidbodies = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
	}
	// This GameObject uses the FindObjectsOfType 
	// function to find all GameObjects with Rigidbody components
	
	private Rigidbody[] rigidbodies;
	
	//This is your explosion force. Moreover, the further away from the explosion 
	//an object is, the lower the force applied to it will be
	public float force;
	
	//This is the explosion radius. The radius is from the position of the explosion (the point in world space)
	public float radius;
	
	// The Update function runs once per frame
	void Update () {
		
		if ( Input.GetMouseButtonDown(0) )
		{
			//Grab the mouse position and set it to the "mouse" variable
			Vector3 mouse = Input.mousePosition;
		    // ScreenToWorldPoint needs a depth; z 1 puts the point one unit in front of the main
		    // camera.
		    mouse.z = 1;
            Vector3 wmouse = Camera.main.ScreenToWorldPoint(mouse);
			
			//Loop - Apply all the phyics properties, plus our properties to all objects in the scene.
			foreach (Rigidbody rigidbody in rigidbodies)
			{	
				// Force falls off with distance from the click and bodies beyond radius get none.
				rigidbody.AddExplosionForce(force, wmouse, radius);
			}
		}
	}
}
