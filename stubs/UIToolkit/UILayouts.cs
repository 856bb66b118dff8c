// Replacement for the outside UI toolkit, written from its callers in src/: GameMainScript, MenuMain and MenuMap.
// This file: the layouts (UIHorizontalLayout and UIBackgroundLayout) and what they share.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds children whose localPosition is relative to the layout's position, so moving the layout
/// moves them. A child keeps the coordinates it had as its localPosition. Hiding the layout hides
/// every child; showing it shows them.
/// </summary>
public abstract class UILayout : UIObject
{
	internal readonly List<UIObject> children = new List<UIObject>();
	bool updating;

	internal UILayout(UIToolkit toolkit) : base(toolkit, 1) { }

	public void beginUpdates() => updating = true;

	public void endUpdates()
	{
		updating = false;
		arrange();
	}

	public void addChild(params UISprite[] sprites)
	{
		if (sprites != null)
			foreach (UISprite s in sprites) adopt(s);
		if (!updating) arrange();
	}

	public void addTextInstanceChild(UITextInstance text)
	{
		adopt(text);
		if (!updating) arrange();
	}

	void adopt(UIObject child)
	{
		if (child == null || child.destroyed || child.layout == this) return;
		Vector3 local = child.localPosition;
		if (child.layout != null) child.layout.children.Remove(child);
		child.layout = this;
		child.localPosition = local;
		children.Add(child);
	}

	public override bool hidden
	{
		get => base.hidden;
		set
		{
			base.hidden = value;
			foreach (UIObject child in children) child.hidden = value;
		}
	}

	internal virtual void arrange() { }
}

/// <summary>Lays its children out left to right, spacing px apart, from its own position.</summary>
public class UIHorizontalLayout : UILayout
{
	readonly int spacing;

	public UIHorizontalLayout(int spacing) : base(null)
	{
		this.spacing = spacing;
	}

	public override float width
	{
		get
		{
			float w = 0f;
			foreach (UIObject child in children) w += child.width;
			return children.Count > 0 ? w + spacing * (children.Count - 1) : 0f;
		}
	}

	public override float height
	{
		get
		{
			float h = 0f;
			foreach (UIObject child in children) h = Math.Max(h, child.height);
			return h;
		}
	}

	internal override void arrange()
	{
		float x = 0f;
		foreach (UIObject child in children)
		{
			float w = child.width, h = child.height;
			child.localPosition = new Vector3(child.centerized ? x + w * 0.5f : x, child.centerized ? -h * 0.5f : 0f, child.localPosition.z);
			x += w + spacing;
		}
	}
}

/// <summary>A layout drawn as its image, and as big as it (the 64 x 64 placeholder).</summary>
public class UIBackgroundLayout : UILayout
{
	readonly string image;

	public UIBackgroundLayout(UIToolkit manager, string filename) : base(manager)
	{
		image = filename;
	}

	public override float width => placeholderSize * localScale.x;
	public override float height => placeholderSize * localScale.y;

	internal override void draw(List<UI.Drawn> drawn) => drawAs(drawn, image, frame, color.a);
}
