/*
 * Daily gift popup listing in-game Facebook friends to send lives to. Start builds up to
 * MaxFriendsCount rows, moves the invite button after them, selects every row and opens the popup
 * four frames later. Sending collects the selected friends' ids for FacebookController. A
 * completed Facebook dialog whose URL contains "request" closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyPopup : MonoBehaviour {

	public GameObject ingamefriend, invitablefriend, inviteFriendsBtn;
	public UIToggle selectAllToggle;

	private GameObject table;
	private UIScrollView scrollview;

	public int MaxFriendsCount = 25;

	/// <summary>
	/// Cleared when this popup is destroyed.
	/// </summary>
	public static GameObject Instance { get; set; }

	void Start()
	{
		InstantiateItems();
		StartCoroutine(Open());
	}

	IEnumerator Open()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		PopupStack.Instance.CustomOpenPopup(gameObject);
		transform.GetChild(3).GetChild(0).GetChild(2).localPosition = Vector3.zero;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void OnEnable() 
	{
		FacebookManager.dialogCompletedWithUrlEvent += FacebookShare;
	}
	
	public void OnDisable() 
	{
		FacebookManager.dialogCompletedWithUrlEvent -= FacebookShare;
	}
	
	private void FacebookShare(string url)
	{
		if (url.Contains("request"))
		{
			PopupStack.Instance.ClosePopup();
		}
	}
	
	public void OnInviteFriendsEvent()
	{
		FacebookController.Instance.InviteSuggestedFriends();
	}

	void SelectAll()
	{
		GetComponent<SelectionPopup>().SelectAllItems();
		selectAllToggle.value = true;
	}
	
	void InstantiateItems()
	{
		GameObject table = GetComponent<SelectionPopup>().table;
		
		List<FacebookFriend> friends = FacebookController.Instance.ingameFriends;

		// With 40 friends, only 25 rows are created.
		int shownCount = Mathf.Clamp(friends.Count, 0, MaxFriendsCount);
		for (int i = 0; i < shownCount; i++)
		{
			GameObject item = NGUITools.AddChild(table, ingamefriend);
			
			item.GetComponentInChildren<UIDragScrollView>().scrollView = gameObject.GetComponentInChildren<UIScrollView>();
			item.GetComponent<FriendDailyGift>().UpdateInfo(friends[i]);
		}

		// Making the invite button the last child puts it after all friend rows when the grid
		// repositions.
		inviteFriendsBtn.transform.SetAsLastSibling();
		table.GetComponent<UIGrid>().Reposition();
		SelectAll();
	}

	public void OnSendGiftsEvent()
	{
		List<string> ids = new List<string>();
		
		foreach (GameObject item in GetComponent<SelectionPopup>().getSelectedItems())
		{
			ids.Add(item.GetComponent<FriendDailyGift>().GetFriendId());
		}
		
		FacebookController.Instance.SendALife(ids);		
	}
}
