/*
 * Spins this object about the chosen local axis at speed degrees per second, reversed when reverse
 * is set; axis and direction are read only in Start, so later changes to selectedAxis or reverse
 * are ignored.
 */
using UnityEngine;

public class RotationScript : MonoBehaviour {

    public float speed = 1;
    public enum RotationAxis { Xaxis, Yaxis, Zaxis };
    public RotationAxis selectedAxis;
    public bool reverse;
    private float dir = 1;
    private Vector3 axis;
	// Use this for initialization
	void Start () {
        switch(selectedAxis)
        {
            case RotationAxis.Xaxis:
                axis = Vector3.right;
                break;
            case RotationAxis.Yaxis:
                axis = Vector3.up;
                break;
            case RotationAxis.Zaxis:
                axis = Vector3.forward;
                break;
            default:
                axis = Vector3.right;
                break;
        }

        if(reverse == true)
        {
            dir = -1;
        }
        else
        {
            dir = 1;
        }
	}
	
	// Update is called once per frame
	void Update () {

        // For example speed 50 with reverse set turns at -50 degrees per second.
        transform.Rotate(axis * Time.deltaTime * speed * dir);
	}
}
