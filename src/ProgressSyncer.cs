/*
 * Singleton that reconciles local progress with the server copy for an authenticated Facebook
 * user. Sync fetches the remote copy. With no remote data, local progress is uploaded. With a new
 * or different user, the remote copy replaces local progress if local is empty; otherwise
 * DesyncProgress is broadcast. With the same user, local is uploaded if it is at least as far,
 * otherwise DesyncProgress is broadcast. The player's answer returns as DesyncCloud or
 * DesyncLocal, which take the cloud or the local copy. The synchronizing flag blocks overlapping
 * syncs and stays set after a desync until one of those answers arrives.
 */
using UnityEngine;

public class ProgressSyncer : MonoBehaviour
{
	private const string userIdKey = "UserId";
	private static ProgressSyncer _instance;

	public string getProgressDataUrl;
	public string setProgressDataUrl;
	[HideInInspector]
	public ProgressData currentProgressData;
	[HideInInspector]
	public ProgressDataResponse progressResponse;
	/// <summary>
	/// Set when the fetch starts and cleared only by OverrideRemoteFinished; while it is set, Sync
	/// does nothing.
	/// </summary>
	private bool synchronizing = false;
	[HideInInspector]
	public int currentUserId = -1;

	public static ProgressSyncer Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Sync()
	{
		if (synchronizing == false
			&& FacebookController.IsAuthenticated
			&& DeviceUtils.IsNetworkReachable)
		{
			synchronizing = true;

			Request request = NetworkController.Instance.CreateRequest();
			request.UseToken();
			NetworkController.Instance.GenericSend<ProgressDataResponse>(request, NetworkController.BASE_URL + getProgressDataUrl, OnProgressDataGetSuccess, OnProgressDataGetFail);			
		}
	}

	private void OnProgressDataGetSuccess(ProgressDataResponse response)
	{
		// Rebuilt from PlayerPrefs on each fetch so the comparison uses the latest saved state.
		currentProgressData = new ProgressData();
		currentProgressData.GetData();
		progressResponse = response;

		if (progressResponse.progressData == null)
		{
			OverrideRemote();
		}
		else
		{
			// -1 means no account has been linked on this device yet; another account is linked
			// afresh the same way.
			if (currentUserId == -1 || currentUserId != progressResponse.userId) // first authenticated
			{
				if (currentProgressData.OverrideLocalCondition())
				{
					OverrideLocal();	
				}
				else
				{
					Desync();	
				}					
			}
			else
			{
				if (currentUserId == progressResponse.userId) 
				{							
					if (currentProgressData.OverrideRemoteCondition(progressResponse.progressData))
					{
						OverrideRemote();
					}
					else
					{
						Desync();								
					}		
				}				
			}	
		}	
	}

	private void OnProgressDataGetFail()
	{
		// A failed fetch releases the flag without uploading anything.
		OverrideRemoteFinished();
	}

	private void Desync()
	{
		Messenger.Broadcast("DesyncProgress");
	}

	private void OverrideLocal()
	{
		// Ignored unless a sync is in progress, so a late DesyncCloud after the flag is cleared
		// has no effect.
		if (synchronizing)
		{
			// desyncCheck
			int localLevel = currentProgressData.LastCompletedLevel;
			int remoteLevel = progressResponse.progressData.LastCompletedLevel;

			// finish
			currentProgressData = progressResponse.progressData;
			SetProgressId(progressResponse.userId);
			// synchronizing is still true here, so the remote data is saved to PlayerPrefs before
			// the flag is cleared.
			SynchronizationFinished();

			// desyncCheck
			if (localLevel > remoteLevel) 
			{
				Messenger.Broadcast("LocalProgressReverted");
			}
			else if (localLevel < remoteLevel) 
			{
				Messenger.Broadcast("LocalProgressContinued");
			}
		}
	}

	private void OverrideRemote()
	{
		if (synchronizing)
		{
			Request request = NetworkController.Instance.CreateRequest();
			request.UseToken();

			// The timestamp is refreshed before serialization so the uploaded SyncTime is the
			// upload moment.
			currentProgressData.UpdateTime();
			request.AddField("d", currentProgressData.ToJsonString());

			NetworkController.Instance.GenericSend<ProgressDataResponse>(request, NetworkController.BASE_URL + setProgressDataUrl, OnProgressDataSetSuccess, OnProgressDataSetFail);
		}
	}

	private void OnProgressDataSetSuccess(ProgressDataResponse response)
	{
		// Storing the returned id makes the next sync for this user take the level-comparison
		// branch.
		SetProgressId(response.userId);
		OverrideRemoteFinished();
	}

	private void OnProgressDataSetFail()
	{
		OverrideRemoteFinished();
	}

	private void OverrideRemoteFinished()
	{
		synchronizing = false;
		progressResponse = null;
	}

	private void SynchronizationFinished()
	{
		// Checked before OverrideRemoteFinished clears the flag; if it is already false, nothing
		// is saved.
		if (synchronizing)
		{
			currentProgressData.SetData();
		}

		OverrideRemoteFinished();
	}

	private void OnFacebookLogout()
	{
		// Resetting to -1 makes the next login follow the first-authentication branch.
		SetProgressId(-1);
	}

	private void SetProgressId(int id)
	{
		currentUserId = id;
		PlayerPrefsExt.SetInt(userIdKey, id);
		PlayerPrefsExt.Save();
	}

	private void OnFacebookAuthentication(bool authenticated)
	{
		if (authenticated)
		{
			Sync();
		}
		else
		{
			OnFacebookLogout();
		}
	}

	private void OnFacebookShare()
	{
		// Assumes currentProgressData was created by an earlier successful fetch.
		currentProgressData.GetData();

		Messenger.Broadcast("UpdateDesyncPopup");
	}

	#region messenger
	void Awake()
	{
		// singleton		
		if (_instance)
		{
			// A second instance destroys its own object, so the first one stays.
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);   

			// init currentUserId
			currentUserId = PlayerPrefsExt.GetInt(userIdKey, -1);					
		}
	}

	private void OnEnable()
	{
		// Listeners live only while the component is enabled; OnDisable removes the same set.
		Messenger.AddListener<bool>("OnAuthentication", OnFacebookAuthentication);
		Messenger.AddListener("SyncProgress", Sync);
		Messenger.AddListener("OnPurchaseCompleted", Sync);
		Messenger.AddListener("DesyncCloud", OverrideLocal);
		Messenger.AddListener("DesyncLocal", OverrideRemote);			
		Messenger.AddListener("FacebookShareCompleted", OnFacebookShare);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<bool>("OnAuthentication", OnFacebookAuthentication);
		Messenger.RemoveListener("SyncProgress", Sync);
		Messenger.RemoveListener("OnPurchaseCompleted", Sync);
		Messenger.RemoveListener("DesyncCloud", OverrideLocal);
		Messenger.RemoveListener("DesyncLocal", OverrideRemote);			
		Messenger.RemoveListener("FacebookShareCompleted", OnFacebookShare);
	}
	#endregion
}
