/*
 * A two-state switch on a UISlider: Awake snaps the value to 0 or 1 and thumb mirrors it. Click
 * and ChangeValue move it without running onChange, while ExecOnChange runs those listeners
 * separately.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// changed UIToggle (no check box, add slider background)
/// </summary>

public class Toggle : MonoBehaviour
{
	public UISprite background;

	private UISlider slider;

	[HideInInspector]
	public bool thumb;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	void Awake()
	{
		slider = this.GetComponent<UISlider>();
		if (slider.value < 0.5f)
		{
			slider.value = 0;
			thumb = false;
		}
		else
		{
			slider.value = 1f;
			thumb = true;
		}
	}

	public void ChangeAlpha()
	{
		Color c = background.color;
		// The background is fully clear when off and opaque when on.
		c.a = slider.value;
		background.color = c;
	}

	public void Click()
	{
		thumb = !thumb;
		switch (thumb)
		{
			case false:
			{
				slider.value = 0;
				break;
			}
			case true:
			{
				slider.value = 1f;
				break;
			}
		}
	}

	public void ExecOnChange()
	{
		if (onChange.Count > 0)
		{
			EventDelegate.Execute(onChange);
		}

	}

	public void ChangeValue(bool val)
	{
		switch (val)
		{
			case false:
			{
				slider.value = 0f;
				thumb = false;
				break;
			}
			case true:
			{
				slider.value = 1f;
				thumb = true;
				break;
			}
		}
	}

}
