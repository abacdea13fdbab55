/*
 * A FreeJuiceItem paying the like-us reward from game settings. A saved AlreadyLikedUs value of 1
 * hides it on enable; a successful claim opens url and saves that flag.
 */
using UnityEngine;

public class LikeUsItem : FreeJuiceItem
{
	public string url = "https://www.google.com.ua/";
	
	private string alreadyLikedUs = "AlreadyLikedUs";
	
	protected override void Start()
	{
		bonusJuiceValue = GameSettings.Data.likeUsRewardJuice;
		base.Start();
	}
	
	protected override void OnEnable()
	{
		needToDisable = (PlayerPrefsExt.GetInt(alreadyLikedUs) == 1);
		base.OnEnable();
	}
	
	public void LikeUs()
	{
		if(Click())
		{
			Application.OpenURL(url);
			PlayerPrefsExt.SetInt(alreadyLikedUs, 1);
			PlayerPrefsExt.Save();
		}
	}
}
