/*
 * Any drag or click on this area collapses the map's expand menu.
 */
using UnityEngine;

public class SwipeTrigger : MonoBehaviour 
{
	public MissionMapView map;

	public void OnDrag(Vector2 delta)
	{
		delta.Normalize();
		OnClick();
	}

	void OnClick()
	{
		map.expandMenu.ResetCollapse();
	}
}
