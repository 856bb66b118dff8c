// Replacement for the outside UI toolkit, written from its callers in src/: GameMainScript, MenuMain and MenuMap.
// This file: the touchables (UIButton, UIToggleButton, UISlider, UISwipeDetector).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Fires onTouchUpInside when a touch that began on it ends on it (its frame grown by
/// highlightedTouchOffsets); shows its highlighted image while held inside.</summary>
public class UIButton : UISprite
{
	public event Action<UIButton> onTouchUpInside;
	public UIEdgeOffsets highlightedTouchOffsets;
	public int UIValue;

	internal readonly string highlightedImage;
	bool held;
	bool isDisabled;

	internal UIButton(UIToolkit toolkit, string image, string highlightedImage, int xPos, int yPos, int depth)
		: base(toolkit, image, xPos, yPos, depth)
	{
		this.highlightedImage = highlightedImage;
	}

	public static UIButton create(UIToolkit manager, string filename, string highlightedFilename, int xPos, int yPos, int depth = 1) =>
		new UIButton(manager, filename, highlightedFilename, xPos, yPos, depth);

	public bool disabled
	{
		get => isDisabled;
		set { isDisabled = value; if (value) held = false; }
	}

	internal override string shown => held ? highlightedImage : image;

	internal override UIEdgeOffsets touchOffsets => highlightedTouchOffsets;
	internal override bool acceptsTouches => visible && !disabled;
	internal override void touchBegan(int fingerId, Vector2 point) => held = true;
	internal override void touchMoved(int fingerId, Vector2 point) => held = touchFrame.Contains(point);
	internal override void touchLost(int fingerId) => held = false;

	internal override void touchEnded(int fingerId, Vector2 point, bool canceled)
	{
		held = false;
		if (!canceled && touchFrame.Contains(point)) released();
	}

	internal virtual void released()
	{
		Action<UIButton> handlers = onTouchUpInside;
		if (handlers != null) UI.invoke(() => handlers(this));
	}
}

/// <summary>A button that a tap flips between selected and not, firing onToggle.</summary>
public class UIToggleButton : UIButton
{
	public event Action<UIToggleButton, bool> onToggle;

	readonly string upImage, selectedImage;
	bool isSelected;

	internal UIToggleButton(UIToolkit toolkit, string image, string highlightedImage, string selectedImage, int xPos, int yPos, int depth)
		: base(toolkit, image, highlightedImage, xPos, yPos, depth)
	{
		this.selectedImage = selectedImage;
		upImage = image;
	}

	public static UIToggleButton create(UIToolkit manager, string filename, string highlightedFilename, string selectedFilename, int xPos, int yPos, int depth = 1) =>
		new UIToggleButton(manager, filename, highlightedFilename, selectedFilename, xPos, yPos, depth);

	/// <summary>Setting it shows the selected or the normal image.</summary>
	public bool selected
	{
		get => isSelected;
		set { isSelected = value; image = value ? selectedImage : upImage; }
	}

	internal override void released()
	{
		selected = !selected;
		Action<UIToggleButton, bool> handlers = onToggle;
		bool now = selected;
		if (handlers != null) UI.invoke(() => handlers(this, now));
	}
}

public enum UISliderLayout { LeftToRight }

/// <summary>A track with a knob; value (0 to 1) follows where the touch is along the track's width.</summary>
public class UISlider : UISprite
{
	public delegate void UISliderChanged(UISlider sender, float value);

	public event UISliderChanged onChange;
	public UIEdgeOffsets highlightedTouchOffsets;
	/// <summary>Fire onChange while dragging, rather than once when the touch ends.</summary>
	public bool continuous;

	readonly string knobImage;
	float sliderValue;
	bool isDisabled;

	internal UISlider(UIToolkit toolkit, string knobImage, string trackImage, int xPos, int yPos, int depth)
		: base(toolkit, trackImage, xPos, yPos, depth)
	{
		this.knobImage = knobImage;
	}

	public static UISlider create(UIToolkit manager, string knobFilename, string trackFilename, int xPos, int yPos, UISliderLayout layout, int depth = 1) =>
		new UISlider(manager, knobFilename, trackFilename, xPos, yPos, depth);

	public float value
	{
		get => sliderValue;
		set => sliderValue = Mathf.Clamp01(value);
	}

	public bool disabled
	{
		get => isDisabled;
		set => isDisabled = value;
	}

	internal override UIEdgeOffsets touchOffsets => highlightedTouchOffsets;
	internal override bool acceptsTouches => visible && !disabled;

	bool slideTo(Vector2 point)
	{
		Rect f = frame;
		float before = sliderValue;
		value = f.width > 0 ? (point.x - f.x) / f.width : 0f;
		return sliderValue != before;
	}

	void changed()
	{
		UISliderChanged handlers = onChange;
		float now = sliderValue;
		if (handlers != null) UI.invoke(() => handlers(this, now));
	}

	internal override void touchBegan(int fingerId, Vector2 point)
	{
		slideTo(point);
		if (continuous) changed();
	}

	internal override void touchMoved(int fingerId, Vector2 point)
	{
		if (slideTo(point) && continuous) changed();
	}

	internal override void touchEnded(int fingerId, Vector2 point, bool canceled)
	{
		bool moved = !canceled && slideTo(point);
		if (!continuous || moved) changed();
	}

	internal override void draw(List<UI.Drawn> drawn)
	{
		base.draw(drawn);
		Rect f = frame;
		float kw = placeholderSize * localScale.x, kh = placeholderSize * localScale.y;
		drawAs(drawn, knobImage, new Rect(f.x + sliderValue * f.width - kw * 0.5f, f.y + (f.height - kh) * 0.5f, kw, kh), color.a);
	}
}

public enum SwipeDirection { Left, Right }

/// <summary>An invisible area; fires onSwipe once per touch that moves 50 px or more sideways
/// (more than it moves up or down) after beginning inside it.</summary>
public class UISwipeDetector : UIObject
{
	const float swipeDistance = 50f;

	public event Action<UISwipeDetector, SwipeDirection> onSwipe;

	readonly Rect area;
	readonly Dictionary<int, Vector2> starts = new Dictionary<int, Vector2>();

	internal UISwipeDetector(Rect frame, int depth) : base(UI.firstToolkit, depth)
	{
		area = frame;
		position = new Vector3(frame.x, -frame.y, 0);
	}

	/// <summary>frame: x from the left, y from the top, width, height, in pixels.</summary>
	public static UISwipeDetector create(Rect frame, int depth) => new UISwipeDetector(frame, depth);

	public override float width => area.width;
	public override float height => area.height;

	internal override bool acceptsTouches => visible;
	internal override void touchBegan(int fingerId, Vector2 point) => starts[fingerId] = point;
	internal override void touchMoved(int fingerId, Vector2 point) => check(fingerId, point);
	internal override void touchLost(int fingerId) => starts.Remove(fingerId);

	internal override void touchEnded(int fingerId, Vector2 point, bool canceled)
	{
		if (!canceled) check(fingerId, point);
		starts.Remove(fingerId);
	}

	void check(int fingerId, Vector2 point)
	{
		if (!starts.TryGetValue(fingerId, out Vector2 start)) return;
		float dx = point.x - start.x, dy = point.y - start.y;
		if (Math.Abs(dx) < swipeDistance || Math.Abs(dx) <= Math.Abs(dy)) return;
		starts.Remove(fingerId);
		SwipeDirection direction = dx < 0 ? SwipeDirection.Left : SwipeDirection.Right;
		Action<UISwipeDetector, SwipeDirection> handlers = onSwipe;
		if (handlers != null) UI.invoke(() => handlers(this, direction));
	}
}
