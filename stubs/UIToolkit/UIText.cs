// Replacement for the outside UI toolkit, written from its callers in src/: GameMainScript, MenuMain and MenuMap.
// This file: UIText (a font made from a toolkit) and UITextInstance (one text on the screen).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A font; the art is missing, so each glyph is a 16 x 24 px placeholder times the scale.</summary>
public class UIText
{
	internal readonly UIToolkit toolkit;

	public UIText(UIToolkit manager, string fontName, string textureName)
	{
		toolkit = manager;
	}

	/// <summary>A text with its top-left corner at (xPos, yPos): y from the top, negative downwards.</summary>
	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale = 1f, int depth = 1) =>
		new UITextInstance(toolkit, text, xPos, yPos, scale, depth);
}

public class UITextInstance : UIObject
{
	internal const float glyphWidth = 16f, glyphHeight = 24f;

	readonly float scale;
	string content;

	internal UITextInstance(UIToolkit toolkit, string text, float xPos, float yPos, float scale, int depth) : base(toolkit, depth)
	{
		this.scale = scale;
		content = text ?? "";
		position = new Vector3(xPos, yPos, 0);
	}

	/// <summary>Setting it changes size.</summary>
	public string text
	{
		get => content;
		set => content = value ?? "";
	}

	/// <summary>(16 x scale x number of characters, 24 x scale).</summary>
	public Vector2 size => new Vector2(glyphWidth * scale * content.Length, glyphHeight * scale);

	public override float width => size.x;
	public override float height => size.y;

	public int depth
	{
		get => zIndex;
		set => zIndex = value;
	}

	public void setColorForAllLetters(Color color) => this.color = color;

	/// <summary>A coroutine for StartCoroutine: moves by offset over the duration on the easing,
	/// a step each frame.</summary>
	public IEnumerator positionBy(float duration, Vector3 offset, Func<float, float> ease)
	{
		float elapsed = 0f, done = 0f;
		while (!destroyed)
		{
			elapsed += Time.deltaTime;
			float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
			float e = t >= 1f ? 1f : ease == null ? t : ease(t);
			position += offset * (e - done);
			done = e;
			if (t >= 1f) yield break;
			yield return null;
		}
	}

	internal override void draw(List<UI.Drawn> drawn) => drawAs(drawn, content, frame, 1f);
}
