using UnityEngine;

/// <summary>
/// One friend row of the ask-for-lives list: the name and the profile image.
/// </summary>
public class AskedFriend : MonoBehaviour
{
	public UILabel friendName;
	public UITexture avatar;
	
	FacebookFriend friend;
	
	public void UpdateInfo(FacebookFriend friend)
	{
		this.friend = friend;
		friendName.text = string.IsNullOrEmpty(friend.firstName) ? friend.name : friend.firstName;
		
		// A cached image is used at once; otherwise it is fetched when the network is reachable.
		if(FacebookController.Instance.cachedLeaderboardsAvatars.ContainsKey(friend.id))
			avatar.mainTexture = FacebookController.Instance.cachedLeaderboardsAvatars[friend.id];
		else if(DeviceUtils.IsNetworkReachable)
			Facebook.instance.fetchProfileImageForUserId(friend.id, (tex2d)=>{
				if(tex2d != null && avatar != null) avatar.mainTexture = tex2d;
			});
	}
	
	public string GetFriendId()
	{
		return friend != null ? friend.id : string.Empty;
	}
}
