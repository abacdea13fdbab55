/*
 * On drag end, snaps the slider toggle to the nearer end, firing onChange only when the state
 * really changes.
 */
using UnityEngine;

public class Thumb : MonoBehaviour
{
	public UISlider slider;
	private Toggle toggle;

	void Start()
	{
		toggle = slider.GetComponent<Toggle>();
	}

	void OnDragEnd()
	{
		if (slider.value >= 0.5f)
		{
			if (!toggle.thumb)
			{
				toggle.ExecOnChange();
			}
			toggle.ChangeValue(true);
		}
		else
		{
			if (toggle.thumb)
			{
				toggle.ExecOnChange();
			}
			toggle.ChangeValue(false);
		}
	}

}
