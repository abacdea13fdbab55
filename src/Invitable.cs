/*
 * Shows one invitable-friend row. Init fills name, score and present icon, then takes the avatar
 * from the player record or, when that is null and the network is reachable, from an asynchronous
 * profile-image fetch. Setting Index also rewrites its label.
 */
using UnityEngine;

public class Invitable : MonoBehaviour
{
    public UILabel friendName;
    public UILabel score;
    public UITexture avatar;
    public UILabel indexLbl;
    public UISprite presentIcon;
    private int index;
    /// <summary>
    /// Mirrors the shown score so GetScore need not parse the label.
    /// </summary>
    private int scr;

    public void Init(PlayerInfo pi)
    {
        friendName.text = pi.name;
        SetScore(pi.score);
		presentIcon.enabled = FacebookController.IsAuthenticated;
		if (pi.avatar != null) {
			SetTexture(pi.avatar); 
		} else if (DeviceUtils.IsNetworkReachable) {
			Facebook.instance.fetchProfileImageForUserId(pi.facebookId, delegate(Texture2D tex2d) {
				SetTexture(tex2d);
			});
		}
    }

    public int Index
    {
        get { return index; }
        set
        {
            index = value;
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
}
