using UnityEngine;

/// <summary>
/// Animates a flipbook texture from Time.time while animating is true, so each start picks up the
/// clock rather than frame 0.
/// </summary>
public class SpriteAnimationScript : MonoBehaviour
{
	public float uvAnimationTileX = 2f;
	public float uvAnimationTileY = 1f;
	public float framesPerSecond = 5.0f;
	public bool flipX;
	public bool flipY;
	
	public bool animating;
	
	private Vector2 size;
	private float index;
	
	void Start()
	{
	}
	
	void Awake()
	{
	}

	public void PlayAnimation()
	{
		animating = true;
	}
	
	public void StopAnimation()
	{
		animating = false;
		// Stopping resets to the first tile and reapplies the tile scale, including any flip.
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(0.0f,0.0f));
		Vector2 newTileSize = new Vector2(1f/uvAnimationTileX, 1f/uvAnimationTileY);
		if (flipX)
		{
			newTileSize.x *= -1;
		}
		if(flipY)
		{
			newTileSize.y *= -1;
		}
		renderer.material.SetTextureScale ("_MainTex",newTileSize);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The guard below returns only when both tile counts are 0; a zero in just one still
		// divides by zero.
		if(animating)
		{
			// Just go out if there is zero for the tile x/y
			if (uvAnimationTileX == 0f && uvAnimationTileY == 0f)
			{
				//Remember not to divide by zero!  Oh noes!
				return;
			}
	
			// Calculate index
			float index = Time.time * framesPerSecond;
	
			// repeat when exhausting all frames
			index = index % (uvAnimationTileX * uvAnimationTileY);
	
			// Size of every tile
			Vector2 newTileSize = new Vector2(1f/uvAnimationTileX, 1f/uvAnimationTileY);
			if (flipX)
			{
				newTileSize.x *= -1;
			}
			if(flipY)
			{
				newTileSize.y *= -1;
			}
	
			// Get the u/v through the mesh created during flipbooking procedure
			int u = Mathf.FloorToInt(index % uvAnimationTileX); 
			// For example 2 by 1 tiles at 5 fps and time 0.5 s give index 0.5, so u 0 and v 0; at
			// 0.3 s later index is 1.0, so u 1.
			int v = Mathf.FloorToInt(index / uvAnimationTileX);
	
			// Build offset
			// v coordinate is the bottom of the image in opengl so we need to invert.
			Vector2 offset = new Vector2(u * newTileSize.x, 1f-newTileSize.y - v * newTileSize.y);
	
			renderer.material.SetTextureOffset ("_MainTex", offset);
			renderer.material.SetTextureScale ("_MainTex",newTileSize);
		}
	}
	
}
