using System;
using UnityEngine;

/// <summary>
/// Placed on the buttons that lead to the store: a click tells ShopManager where a following
/// purchase came from.
/// </summary>
public class IAPOriginTrigger : MonoBehaviour
{
	public static event Action<string> OnIAPOriginTriggered;
	
	public string origin;
	
	void OnClick()
	{
		if(OnIAPOriginTriggered != null)
			OnIAPOriginTriggered(origin);
	}
}
