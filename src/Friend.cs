/*
 * Shows one player row with name, score and avatar. Init must run first, since it stores the
 * shared PressableAvaibling gate that OnInviteFriendEvent checks. The avatar comes from the player
 * record for NPCs, else from FacebookController's per-id avatar cache, else from a network fetch
 * that fills that cache. A tap closes the shared button gate and then invites the friend if an
 * invitable id is set, otherwise sends a life to the user id.
 */
using UnityEngine;

public class Friend : MonoBehaviour
{
    public UILabel friendName;
    public UILabel score;
    public UITexture avatar;
	public UILabel indexLbl;
	public GameObject giftIcon;
	public GameObject inviteIcon;
    public int index;
	private string invitableId = string.Empty;
	private string userId = string.Empty;
	private bool isInvitableFriend;
    private int scr;

	private PressableAvaibling pressableAvaibling;

    public void Init(PlayerInfo pi, PressableAvaibling pressAv)
    {
		pressableAvaibling = pressAv;
		userId = pi.facebookId;
        friendName.text = pi.name;
        SetScore(pi.score);
		giftIcon.SetActive(FacebookController.IsAuthenticated);
		inviteIcon.SetActive(false);

		if (pi.isNpc) {
			SetTexture(pi.avatar);
		} else if (FacebookController.Instance.cachedLeaderboardsAvatars.ContainsKey(pi.facebookId)) {
			SetTexture(FacebookController.Instance.cachedLeaderboardsAvatars[pi.facebookId]);
		} else if (DeviceUtils.IsNetworkReachable) {
			// Fetched only when the network is reachable; the callback can run after Init returns,
			// and a null texture leaves both the cache and the row's avatar unchanged.
			Facebook.instance.fetchProfileImageForUserId(pi.facebookId, delegate(Texture2D tex2d) {
				if (tex2d != null) {
					FacebookController.Instance.cachedLeaderboardsAvatars[pi.facebookId] = tex2d;
					SetTexture(tex2d);
				}
			});
		}
    }

	public void SetIndex()
	{
		if (isInvitableFriend) {
			indexLbl.text = "?";
		} else {
			indexLbl.text = index.ToString();
		}
	}


    public int GetScore()
    {
        return scr;
    }

    public void SetScore(int value)
    {
        scr = value;
        score.text = value.ToString();
    }

    public void SetTexture(Texture2D texture)
    {
        avatar.mainTexture = texture;
    }

	public void OnInviteFriendEvent()
	{
		if (pressableAvaibling.canPressButtons && FacebookController.IsAuthenticated)
		{
			pressableAvaibling.TurnOffButtonsPressable();
			if (!string.IsNullOrEmpty(invitableId))
			{
				FacebookController.Instance.InviteFriend(invitableId);
			} else
            if (!string.IsNullOrEmpty(userId))
            {
				FacebookController.Instance.SendALife(userId);
			}
		}
	}
}
