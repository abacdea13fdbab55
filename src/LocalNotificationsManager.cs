using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Local notifications. When the app goes to the background the notification components are asked
/// to schedule theirs (if turnOn), and when it returns to clear them. The device's notification
/// service is not here: scheduled notifications are kept and logged.
/// </summary>
public class LocalNotificationsManager : MonoBehaviour
{
	public static event Action<LocalNotificationsManager> ScheduleLocalNotificationsCallback;
	public static event Action<LocalNotificationsManager> ClearNotificationsCallback;

	public bool turnOn = true;

	/// <summary>
	/// Scheduled notifications by id.
	/// </summary>
	public Dictionary<int, LocalNotificationData> scheduled = new Dictionary<int, LocalNotificationData>();

	private static LocalNotificationsManager _instance;

	/// <summary>
	/// Made on first use when no scene holds one, and kept across scenes.
	/// </summary>
	public static LocalNotificationsManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameObject("LocalNotificationsManager").AddComponent<LocalNotificationsManager>();
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		turnOn = GameSettings.Instance.GetBoolOption(GameSettings.Options.NOTIFICATIONS);
	}

	void OnApplicationPause(bool pause)
	{
		if (pause) {
			if (turnOn && ScheduleLocalNotificationsCallback != null)
				ScheduleLocalNotificationsCallback(this);
		} else if (ClearNotificationsCallback != null) {
			ClearNotificationsCallback(this);
		}
	}

	public void ScheduleNotification(LocalNotificationData data)
	{
		scheduled[data.id] = data;
		Debug.Log("Notification " + data.id + " scheduled in " + (int)data.delay + " s: " + data.alertTitle + " / " + data.alertBody);
	}

	public void CancelNotification(int id)
	{
		if (scheduled.Remove(id))
			Debug.Log("Notification " + id + " cancelled");
	}

	/// <summary>
	/// Removes a delivered notification from the device's list; none are delivered here.
	/// </summary>
	public void ClearNotification(int id)
	{
	}
}
