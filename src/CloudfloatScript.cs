/*
 * Moves this object left at speed units per second and, once it passes the camera's left screen
 * edge, wraps it to two units right of the right edge.
 */
using UnityEngine;

public class CloudfloatScript : MonoBehaviour {
	public Camera cam;
	public float speed;
	private Vector3 screenLeftAsWorld;
	private Vector3 screenRightAsWorld;

	void Start () {
        // Both edges are sampled once, at the near clip plane, so later camera moves don't change
        // them.
        screenLeftAsWorld = cam.ScreenToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
        screenRightAsWorld = cam.ScreenToWorldPoint(new Vector3(Screen.width, 0, cam.nearClipPlane));
	}
	
	void Update ()
	{
        transform.Translate(Vector3.left * Time.deltaTime * speed);
		
        if(transform.position.x < screenLeftAsWorld.x)
        {
            transform.position = new Vector3(screenRightAsWorld.x + 2, transform.position.y, transform.position.z);
        }
    }
}
