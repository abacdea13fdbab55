/*
 * Opens devPopup as a new child of the popup stack's UI root.
 */
using UnityEngine;

public class DevButton : MonoBehaviour 
{
	public GameObject devPopup;

	public void OnDevPopup()
	{
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(PopupStack.Instance.UIRoot, devPopup));
	}
}
