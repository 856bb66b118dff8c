// Replacement for the outside UI toolkit, written from its callers in src/: GameMainScript, MenuMain and MenuMap.
// This file: UIObject (placing, showing and animating an element) and UISprite (a placeholder image).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An element on the screen. position is its top-left corner (x from the left, y from the top as a
/// negative number), or its centre once centerize()d. Inside a layout, localPosition is relative to
/// the layout's position.
/// </summary>
public class UIObject
{
	internal const float placeholderSize = 64f;
	static long created;

	internal readonly UIToolkit toolkit;
	internal readonly long order;
	internal UILayout layout;
	internal bool destroyed;
	internal bool centerized;
	Vector3 local;
	bool isHidden;

	public Vector3 localScale = Vector3.one;
	public Color color = Color.white;
	public int zIndex;

	internal UIObject(UIToolkit toolkit, int depth)
	{
		this.toolkit = toolkit;
		order = ++created;
		zIndex = depth;
		if ((object)toolkit != null) toolkit.add(this);
	}

	public Vector3 position
	{
		get => layout == null ? local : new Vector3(layout.position.x + local.x, layout.position.y + local.y, local.z);
		set => local = layout == null ? value : new Vector3(value.x - layout.position.x, value.y - layout.position.y, value.z);
	}

	public Vector3 localPosition
	{
		get => local;
		set => local = value;
	}

	public virtual float width => 0f;
	public virtual float height => 0f;

	public virtual bool hidden
	{
		get => isHidden;
		set => isHidden = value;
	}

	/// <summary>From now on position is the centre of the element.</summary>
	public void centerize() => centerized = true;

	public void positionFromTopLeft(float percentFromTop, float percentFromLeft) => placeFrom(false, false, percentFromTop, percentFromLeft);
	public void positionFromTopRight(float percentFromTop, float percentFromRight) => placeFrom(true, false, percentFromTop, percentFromRight);
	public void positionFromBottomLeft(float percentFromBottom, float percentFromLeft) => placeFrom(false, true, percentFromBottom, percentFromLeft);
	public void positionFromBottomRight(float percentFromBottom, float percentFromRight) => placeFrom(true, true, percentFromBottom, percentFromRight);

	/// <summary>The element's edges nearest that screen corner go the given fractions of the screen
	/// in from it; a centerize()d element puts its centre there instead.</summary>
	void placeFrom(bool fromRight, bool fromBottom, float yPercent, float xPercent)
	{
		float x = fromRight ? Screen.width * (1f - xPercent) : Screen.width * xPercent;
		float y = fromBottom ? Screen.height * (1f - yPercent) : Screen.height * yPercent;
		if (!centerized)
		{
			if (fromRight) x -= width;
			if (fromBottom) y -= height;
		}
		position = new Vector3(x, -y, position.z);
	}

	public void positionCenter()
	{
		positionCenterX();
		positionCenterY();
	}

	public void positionCenterX()
	{
		Vector3 p = position;
		p.x = centerized ? Screen.width * 0.5f : (Screen.width - width) * 0.5f;
		position = p;
	}

	public void positionCenterY()
	{
		Vector3 p = position;
		p.y = -(centerized ? Screen.height * 0.5f : (Screen.height - height) * 0.5f);
		position = p;
	}

	public UIAnimation positionTo(float duration, Vector3 target, Func<float, float> ease) =>
		UI.start(new UIAnimation(this, UIAnimation.Property.Position, position, target, duration, ease));

	/// <summary>Jumps to start and moves back to where it is now.</summary>
	public UIAnimation positionFrom(float duration, Vector3 start, Func<float, float> ease)
	{
		Vector3 target = position;
		position = start;
		return UI.start(new UIAnimation(this, UIAnimation.Property.Position, start, target, duration, ease));
	}

	public UIAnimation alphaTo(float duration, float alpha, Func<float, float> ease) =>
		UI.start(new UIAnimation(this, UIAnimation.Property.Alpha, new Vector3(color.a, 0, 0), new Vector3(alpha, 0, 0), duration, ease));

	public UIAnimation scaleFromTo(float duration, Vector3 from, Vector3 to, Func<float, float> ease)
	{
		localScale = from;
		return UI.start(new UIAnimation(this, UIAnimation.Property.Scale, from, to, duration, ease));
	}

	/// <summary>Takes it off the screen for good; its animations and touches stop.</summary>
	public void destroy()
	{
		if (destroyed) return;
		destroyed = true;
		if ((object)toolkit != null) toolkit.elements.Remove(this);
		if (layout != null) layout.children.Remove(this);
		layout = null;
	}

	internal bool alive => !destroyed && ((object)toolkit == null || UI.isLive(toolkit));
	internal bool visible => !destroyed && !hidden && (layout == null || !layout.hidden);

	/// <summary>The drawn frame: x from the left, y from the top as a positive number.</summary>
	internal Rect frame
	{
		get
		{
			Vector3 p = position;
			float w = width, h = height;
			float top = 0f - p.y;
			return centerized ? new Rect(p.x - w * 0.5f, top - h * 0.5f, w, h) : new Rect(p.x, top, w, h);
		}
	}

	internal Rect touchFrame
	{
		get
		{
			Rect f = frame;
			UIEdgeOffsets o = touchOffsets;
			return new Rect(f.x - o.left, f.y - o.top, f.width + o.left + o.right, f.height + o.top + o.bottom);
		}
	}

	internal virtual void draw(List<UI.Drawn> drawn) { }

	internal void drawAs(List<UI.Drawn> drawn, string shown, Rect frame, float alpha) =>
		drawn.Add(new UI.Drawn { shown = shown, frame = frame, alpha = alpha, zIndex = zIndex, order = order });

	// Touch handling; only the touchables take part.
	internal virtual UIEdgeOffsets touchOffsets => default;
	internal virtual bool acceptsTouches => false;
	internal virtual void touchBegan(int fingerId, Vector2 point) { }
	internal virtual void touchMoved(int fingerId, Vector2 point) { }
	internal virtual void touchEnded(int fingerId, Vector2 point, bool canceled) { }
	internal virtual void touchLost(int fingerId) { }
}

/// <summary>A placeholder image of 64 x 64 px times localScale, named by its image file.</summary>
public class UISprite : UIObject
{
	internal string image;
	Dictionary<string, (float frameTime, string[] images)> spriteAnimations;
	string[] playing;
	float frameTime, frameElapsed;
	int frameIndex, loopsLeft;

	internal UISprite(UIToolkit toolkit, string image, int xPos, int yPos, int depth) : base(toolkit, depth)
	{
		this.image = image;
		position = new Vector3(xPos, -yPos, 0);
	}

	public override float width => placeholderSize * localScale.x;
	public override float height => placeholderSize * localScale.y;

	internal virtual string shown => image;

	public void setSpriteImage(string filename) => image = filename;

	public void addSpriteAnimation(string name, float frameTime, params string[] images)
	{
		if (spriteAnimations == null) spriteAnimations = new Dictionary<string, (float, string[])>();
		spriteAnimations[name] = (frameTime, images ?? new string[0]);
	}

	/// <summary>Shows the animation's images in turn, each for its frame time, loopCount times over;
	/// it then stays on the last one.</summary>
	public void playSpriteAnimation(string name, int loopCount)
	{
		if (spriteAnimations == null || !spriteAnimations.TryGetValue(name, out var a) || a.images.Length == 0) return;
		playing = a.images;
		frameTime = Math.Max(a.frameTime, 0.001f);
		frameElapsed = 0;
		frameIndex = 0;
		loopsLeft = Math.Max(loopCount, 1);
		image = playing[0];
	}

	internal void stepSpriteAnimation(float dt)
	{
		if (playing == null) return;
		frameElapsed += dt;
		while (playing != null && frameElapsed >= frameTime)
		{
			frameElapsed -= frameTime;
			if (++frameIndex >= playing.Length)
			{
				if (--loopsLeft <= 0) { playing = null; break; }
				frameIndex = 0;
			}
			image = playing[frameIndex];
		}
	}

	internal override void draw(List<UI.Drawn> drawn) => drawAs(drawn, shown, frame, color.a);
}
