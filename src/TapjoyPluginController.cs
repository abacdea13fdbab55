using UnityEngine;
using TapjoyUnity;

/// <summary>
/// Opens the Tapjoy offer wall. Created on demand, like NetworkController.
/// </summary>
public class TapjoyPluginController : MonoBehaviour
{
	static TapjoyPluginController _instance;
	public static TapjoyPluginController Instance
	{
		get
		{
			if(_instance == null)
				_instance = new GameObject("TapjoyPluginController").AddComponent<TapjoyPluginController>();
			return _instance;
		}
	}
	
	void Awake()
	{
		if(_instance == null || _instance == this)
			_instance = this;
		else
			Destroy(gameObject);
	}
	
	public void ShowOffers()
	{
		Tapjoy.ShowOffers();
	}
}
