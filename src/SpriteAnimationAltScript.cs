/*
 * Steps through a sprite sheet by setting the material's texture offset every speed seconds
 * through InvokeRepeating, using one offset per frame computed in Start. With loops at zero it
 * plays forever from Start; otherwise StartAnimation must be called and it stops after that many
 * cycles.
 */
using UnityEngine;
using System.Collections;

public class SpriteAnimationAltScript : MonoBehaviour
{
	
	public int totalFrames = 4;
	public int colCount;
	public int rowCount;
	public float speed = 0.5f;
	public int direction = 1;
	public int startFrame;
	private int nextFrame;
	public int loops; 
	private int loopsPlayed;                         
    
	private Vector2 size;
	private Vector2[] frameOffsets;
    
	void Start()
	{
		nextFrame = startFrame;
        
		size = new Vector2(1.0f / colCount, 1.0f / rowCount);
		frameOffsets = new Vector2[totalFrames];
		
		for (int i = 0; i < totalFrames; i++)
		{
			float u = i % colCount;
			float v = i / colCount;
			
			// Rows count from the top and v uses integer division: with colCount 2 and rowCount 2,
			// frame 3 has u 1 and v 1, giving offset (0.5, 0).
			Vector2 offset = new Vector2(u * size.x, (float)(1.0 - size.y - v * size.y));
			frameOffsets[i] = offset;
		}

		if(loops == 0)
		{
			StartAnimation();
		}
	}
    
	void Update()
	{
	}
	
	public void StartAnimation()
	{
		loopsPlayed = 0;
		InvokeRepeating("animateSprite", 0.001f, speed);
	}
	
	public void StopAnimation()
	{
		CancelInvoke("animateSprite");
	}
	
	IEnumerator animateForever()
	{
		animateSprite();
		yield return null;
	}
	
	public void animateSprite()
	{
		renderer.material.SetTextureOffset("_MainTex", frameOffsets[nextFrame]);
		
		if(loops > 0 && loopsPlayed >= loops)
		{
			StopAnimation();
		}
		
		if(direction == 1)
		{
			nextFrame++;
			if (nextFrame >= totalFrames)
			{
				nextFrame = startFrame;
			}
		}
		else if(direction == 2)
		{
			nextFrame--;
			if (nextFrame < startFrame)
			{
				nextFrame = totalFrames - 1;
			}
		}
		
		if(loops > 0)
		{
			if(nextFrame == startFrame)
			{
				loopsPlayed++;
			}
		}
	}
}
