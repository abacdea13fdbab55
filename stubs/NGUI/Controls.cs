// Stand-in for NGUI: UIButton, UIButtonScale, UIToggle, UISlider and UIEventTrigger. They answer the touch messages that
// UICamera sends (OnClick, OnPress, OnDrag, OnDragOut) by running their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

// Scales the target (itself if none) up while pressed.
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	Vector3 mScale;
	bool mStarted;

	protected void Start()
	{
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
		mStarted = true;
	}

	protected void OnPress(bool isPressed)
	{
		if (!enabled || !mStarted) return;
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale);
	}
}

// A check box: a click flips it (a toggle of a group other than 0 only turns on, and turns the group's others off);
// onChange runs on each change with UIToggle.current set. A value set before Start is applied at Start.
public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else Set(value);
		}
	}

	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle t in list)
			if (t != null && t.group == group && t.value) return t;
		return null;
	}

	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	protected void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	protected void OnClick()
	{
		if (!enabled) return;
		if (group == 0) value = !value;
		else value = true;
	}

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group) t.Set(false);
		}
		mIsActive = state;
		UIToggle previous = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = previous;
	}
}

// A drag on the slider's own widget sets the value from the touch's place along it, left (0) to right (1).
public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	protected void OnDrag(Vector2 delta)
	{
		Vector3[] corners = GetComponent<UIWidget>().worldCorners;
		value = (UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos).x - corners[0].x) / (corners[2].x - corners[0].x);
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();

	protected void OnClick() { EventDelegate.Execute(onClick); }
	protected void OnPress(bool pressed) { if (pressed) EventDelegate.Execute(onPress); }
	protected void OnDragOut() { EventDelegate.Execute(onDragOut); }
}
