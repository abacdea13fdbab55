using UnityEngine;

public class UserPointer : MonoBehaviour {
	public GameObject background;
	public UITexture avatar;

	private Vector3 levelPointerOffset = new Vector3(4.0f, 178.0f);

	public void UpdateData(PlayerInfo pi)
	{	
		// Uses the same offset as the map's own marker.
		transform.localPosition = levelPointerOffset;

		// Optimization: if there's an avatar already loaded use that instead of fetching it again..
		if(pi.avatar != null)
			avatar.mainTexture = pi.avatar;
		else if (DeviceUtils.IsNetworkReachable)
		{ 
			Facebook.instance.fetchProfileImageForUserId(
				pi.facebookId,
				(Texture2D tex2d) => {
					pi.avatar = tex2d;
					avatar.mainTexture = tex2d;
				}
			);
		}
	}
}
