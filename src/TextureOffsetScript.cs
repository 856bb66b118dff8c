/*
 * Scrolls the main texture by speedX and speedY per second, and the modulo keeps each offset
 * component within (-1, 1).
 */
using UnityEngine;

public class TextureOffsetScript : MonoBehaviour {

	public float speedX;
	public float speedY;
	
	void Start () {
	}
	void Update () {
		
			Vector2 offset = new Vector2(Time.time * speedX % 1, Time.time * speedY % 1); 
			renderer.material.SetTextureOffset("_MainTex", offset);
	}
}
