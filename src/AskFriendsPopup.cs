/*
 * Shows a popup for asking in-game Facebook friends for a life. Start first checks that the
 * session has the user_friends permission. Without it, the code requests reauthorization and
 * stores a callback that destroys this popup and refetches friend info. Otherwise it builds one
 * row per friend, selects them all and opens the popup a few frames later. The ask and invite
 * buttons lock input until a completed Facebook dialog unlocks it and closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AskFriendsPopup : MonoBehaviour {
	
	public GameObject friend;
	public PressableAvaibling pressableAvaibling;
	
	private GameObject table;

	/// <summary>
	/// Upper bound on rows built; with 40 friends only the first 27 are shown.
	/// </summary>
	public int MaxFriendsCount = 27;
		
	void OnEnable()
	{
		FacebookManager.dialogCompletedWithUrlEvent += OnClosePopup;
	}
	
	void OnDisable()
	{
		FacebookManager.dialogCompletedWithUrlEvent -= OnClosePopup;
	}
	
	void Start () 
	{
		List<object> permissions = FacebookAndroid.getSessionPermissions();
		
		Callback act = delegate
		{ 
			Destroy(gameObject);
			FacebookController.Instance.FetchInfo();
		};
		
		if (!permissions.Contains("user_friends"))
		{
			FacebookController.Instance.actionAfterReauthorization = act;
			FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_ONLY);
			FacebookAndroid.reauthorizeWithReadPermissions(new string[] { "user_friends" });
		}
		else
		{
			OpenPopup();
		}
	}
	
	void OpenPopup()
	{
		InstantiateItems();
	    StartCoroutine(Open());
	}

	/// <summary>
	/// Keeps the popup at zero scale for three more frames before handing it to the popup stack,
	/// then resets the position of a nested child found by index.
	/// </summary>
	IEnumerator Open()
	{
		yield return null;
		transform.localScale = Vector3.zero;

		yield return null;
		yield return null;
		yield return null;

		PopupStack.Instance.CustomOpenPopup(gameObject);      
		transform.GetChild(4).GetChild(0).GetChild(2).localPosition = Vector3.zero;
	}
	
	public void InstantiateItems()
	{
		table = GetComponent<SelectionPopup>().table;

		transform.localScale = Vector3.one;
		List<FacebookFriend> friends = FacebookController.Instance.ingameFriends;
		
		// Clamping at 0 also covers an empty friend list, which builds no rows.
		int shownCount = Mathf.Clamp(friends.Count, 0, MaxFriendsCount);
		for (int i = 0; i < shownCount; i++)
		{
			GameObject item = NGUITools.AddChild(table, friend);
			
			item.GetComponentInChildren<UIDragScrollView>().scrollView = gameObject.GetComponentInChildren<UIScrollView>();
			item.GetComponent<AskedFriend>().UpdateInfo(friends[i]);
		}
		
		table.GetComponent<UIGrid>().Reposition();
		table.transform.parent.GetComponent<UITable>().Reposition();
		
		GetComponent<SelectionPopup>().SelectAllItems();
	}

	public void OnAskForALifeEvent()
	{
		if (pressableAvaibling.canPressButtons)
		{
			// Input is locked before the request so a second tap cannot send it twice;
			// OnClosePopup unlocks it.
			pressableAvaibling.TurnOffButtonsPressable();
			List<string> ids = new List<string>();
			foreach (GameObject item in GetComponent<SelectionPopup>().getSelectedItems())
			{
				ids.Add(item.GetComponent<AskedFriend>().GetFriendId());
			}
			
			FacebookController.Instance.AskForALife(ids);
		}
	}
	
	public void OnInviteFriendsEvent()
	{
		if (pressableAvaibling.canPressButtons)
		{
			pressableAvaibling.TurnOffButtonsPressable();
			FacebookController.Instance.InviteSuggestedFriends();
		}
	}
	
	void OnClosePopup(string url)
	{
		pressableAvaibling.TurnOnButtonsPressable();
		PopupStack.Instance.SM_ClosePopup();
	}
		
}
