// Stand-in for the Tapjoy Unity SDK (TapjoyUnity): the offer wall opens and is closed at once; it only logs.
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static void ShowOffers()
		{
			Debug.Log("Tapjoy: offer wall shown and closed");
		}
	}
}
