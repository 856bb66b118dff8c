// Replacement for the outside UI toolkit, written from its callers in src/: GameMainScript, MenuMain and MenuMap.
// This file: the toolkit behaviour, the shared frame pass (touches and animations), the host's query
// of what is visible, animations, easing curves and the small value types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Coordinates are pixels: x from the left edge, y from the top edge as negative numbers. Every image
/// is a blank 64 x 64 placeholder; every glyph is 16 x 24 times its text's scale.
/// </summary>
public static class UI
{
	/// <summary>The first toolkit made in the current scene.</summary>
	public static UIToolkit firstToolkit;

	internal struct Drawn
	{
		public string shown;
		public Rect frame;
		public float alpha;
		public int zIndex;
		public long order;
	}

	static readonly List<UIToolkit> toolkits = new List<UIToolkit>();
	static readonly List<UIAnimation> animations = new List<UIAnimation>();
	static readonly Dictionary<int, List<UIObject>> touchTargets = new Dictionary<int, List<UIObject>>();
	static readonly List<Exception> failures = new List<Exception>();
	static int lastFrame = -1;

	internal static void register(UIToolkit toolkit)
	{
		if (!toolkits.Contains(toolkit)) toolkits.Add(toolkit);
	}

	internal static bool isLive(UIToolkit toolkit) => toolkit;

	static List<UIToolkit> liveToolkits()
	{
		toolkits.RemoveAll(t => !t);
		return new List<UIToolkit>(toolkits);
	}

	static List<UIObject> liveElements()
	{
		var all = new List<UIObject>();
		foreach (UIToolkit t in liveToolkits()) all.AddRange(t.elements);
		return all;
	}

	internal static UIAnimation start(UIAnimation animation)
	{
		animations.Add(animation);
		return animation;
	}

	/// <summary>Runs a caller's handler; its exception is thrown once the frame pass is done.</summary>
	internal static void invoke(Action handler)
	{
		try { handler(); }
		catch (Exception e) { failures.Add(e); }
	}

	/// <summary>Once a frame, whichever toolkit updates first: touches, then animations.</summary>
	internal static void update()
	{
		if (Time.frameCount == lastFrame) return;
		lastFrame = Time.frameCount;
		readTouches();
		float dt = Time.deltaTime;
		foreach (UIAnimation a in animations.ToArray())
		{
			if (!a.target.alive) { animations.Remove(a); continue; }
			if (!a.step(dt)) continue;
			animations.Remove(a);
			Action done = a.onComplete;
			if (done != null) invoke(done);
		}
		foreach (UIObject o in liveElements())
			if (o is UISprite s && !s.destroyed) s.stepSpriteAnimation(dt);
		if (failures.Count == 0) return;
		Exception[] thrown = failures.ToArray();
		failures.Clear();
		if (thrown.Length == 1) ExceptionDispatchInfo.Capture(thrown[0]).Throw();
		throw new AggregateException(thrown);
	}

	/// <summary>A touch goes to every live, visible, enabled touchable whose grown frame holds the
	/// point where it began, and stays with them by fingerId until it ends.</summary>
	static void readTouches()
	{
		foreach (Touch touch in Input.touches)
		{
			var point = new Vector2(touch.position.x, Screen.height - touch.position.y);
			List<UIObject> targets;
			if (touch.phase == TouchPhase.Began)
			{
				if (touchTargets.TryGetValue(touch.fingerId, out targets))
					foreach (UIObject o in targets) o.touchLost(touch.fingerId);
				targets = liveElements().Where(o => o.acceptsTouches && o.touchFrame.Contains(point)).ToList();
				touchTargets[touch.fingerId] = targets;
				foreach (UIObject o in targets) o.touchBegan(touch.fingerId, point);
				continue;
			}
			if (!touchTargets.TryGetValue(touch.fingerId, out targets)) continue;
			bool ends = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			if (ends) touchTargets.Remove(touch.fingerId);
			foreach (UIObject o in targets)
			{
				if (!o.alive || !o.acceptsTouches) o.touchLost(touch.fingerId);
				else if (ends) o.touchEnded(touch.fingerId, point, touch.phase == TouchPhase.Canceled);
				else o.touchMoved(touch.fingerId, point);
			}
		}
	}

	/// <summary>
	/// For the host: every element of the live toolkits that is not hidden (nor its layout), back to
	/// front (higher zIndex first, ties in creation order). frame is (x from the left, y from the top,
	/// width, height); shown is the image it shows now, or the text of a text instance.
	/// </summary>
	public static List<(string shown, Rect frame, float alpha)> visibleElements()
	{
		var drawn = new List<Drawn>();
		foreach (UIObject o in liveElements().OrderBy(o => o.order))
			if (o.visible) o.draw(drawn);
		return drawn.OrderByDescending(d => d.zIndex).Select(d => (d.shown, d.frame, d.alpha)).ToList();
	}
}

/// <summary>Holds the elements made through it; its Update drives the shared frame pass.</summary>
public class UIToolkit : MonoBehaviour
{
	internal readonly List<UIObject> elements = new List<UIObject>();

	void Awake()
	{
		if (!UI.firstToolkit) UI.firstToolkit = this;
		UI.register(this);
	}

	void Update() => UI.update();

	/// <summary>A sprite with its top-left corner x px from the left and y px below the top.</summary>
	public UISprite addSprite(string filename, int xPos, int yPos, int depth = 1) =>
		new UISprite(this, filename, xPos, yPos, depth);

	internal void add(UIObject element)
	{
		UI.register(this);
		elements.Add(element);
	}
}

/// <summary>A change of one property over a duration on an easing curve; onComplete runs once at the end.</summary>
public class UIAnimation
{
	internal enum Property { Position, Alpha, Scale }

	public Action onComplete;

	internal readonly UIObject target;
	readonly Property property;
	readonly Vector3 from, to;
	readonly float duration;
	readonly Func<float, float> ease;
	float elapsed;

	internal UIAnimation(UIObject target, Property property, Vector3 from, Vector3 to, float duration, Func<float, float> ease)
	{
		this.target = target;
		this.property = property;
		this.from = from;
		this.to = to;
		this.duration = duration;
		this.ease = ease;
	}

	/// <summary>Advances by dt and applies the value; true once it has reached its end.</summary>
	internal bool step(float dt)
	{
		elapsed += dt;
		float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
		float e = ease == null ? t : ease(t);
		Vector3 v = t >= 1f ? to : from + (to - from) * e;
		switch (property)
		{
			case Property.Position: target.position = v; break;
			case Property.Scale: target.localScale = v; break;
			case Property.Alpha:
				Color c = target.color;
				c.a = v.x;
				target.color = c;
				break;
		}
		return t >= 1f;
	}
}

public static class Easing
{
	public static class Linear
	{
		public static float easeIn(float t) => t;
	}

	public static class Sinusoidal
	{
		public static float easeInOut(float t) => -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
	}
}

public enum UIxAnchor { LEFT, RIGHT }
public enum UIyAnchor { TOP }

/// <summary>Fractions of the screen as coordinates of this system (y negative downwards).</summary>
public static class UIRelative
{
	public static float xPercentFrom(UIxAnchor anchor, float percent) =>
		anchor == UIxAnchor.LEFT ? percent * Screen.width : Screen.width - percent * Screen.width;

	public static float yPercentFrom(UIyAnchor anchor, float percent) =>
		anchor == UIyAnchor.TOP ? -percent * Screen.height : -(Screen.height - percent * Screen.height);
}

/// <summary>How far a touchable's touch frame reaches beyond its drawn frame, in pixels.</summary>
public struct UIEdgeOffsets
{
	public int top, left, bottom, right;

	public UIEdgeOffsets(int all) : this(all, all, all, all) { }

	public UIEdgeOffsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}
