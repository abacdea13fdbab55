/*
 * Schedules three local reminders at the configured hour and minute, two, four and six days ahead,
 * and cancels them again. The handlers are attached to the notification manager's static events
 * for as long as the component lives. The manager passes itself in, so each handler can give it
 * the built notification data.
 */
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Дневные напоминалки
/// </summary>
public class DailyReminderNotification : MonoBehaviour
{
#region private members

    /// <summary>
    /// Ids pair with days by index, so id 1 fires after 2 days and id 3 after 6. Both lists must
    /// keep the same length, because the loop reads days using the ids' count.
    /// </summary>
    private List<int> notificationIds = new List<int> {1, 2, 3};

    private List<int> days = new List<int> {2, 4, 6};

#endregion



#region unity methods

    private void Awake()
    {
        LocalNotificationsManager.ScheduleLocalNotificationsCallback += OnScheduleLocalNotifications;
        LocalNotificationsManager.ClearNotificationsCallback += OnClearNotificationsCallback;
    }

    private void OnDestroy()
    {
        // The events are static and keep their handlers, so they are removed here to stop calls
        // into a destroyed component.
        LocalNotificationsManager.ScheduleLocalNotificationsCallback -= OnScheduleLocalNotifications;
        LocalNotificationsManager.ClearNotificationsCallback -= OnClearNotificationsCallback;
    }

#endregion



#region callbacks methods

    private void OnScheduleLocalNotifications(LocalNotificationsManager localNotificationsManager)
    {
        if (GameSettings.Data.pushTimerEnable)
        {
            for (int i = 0; i < notificationIds.Count; i++)
            {
                LocalNotificationData notificationData = new LocalNotificationData();
                notificationData.id = notificationIds[i];
                notificationData.alertTitle = Localization.Get("daily_reminder_alert_title");
                notificationData.alertBody = Localization.Get("daily_reminder_alert_body");
                notificationData.delay = CalculateDelay(days[i]);
                localNotificationsManager.ScheduleNotification(notificationData);
            }
        }
    }

    private void OnClearNotificationsCallback(LocalNotificationsManager localNotificationsManager)
    {
        for (int i = 0; i < notificationIds.Count; i++)
        {
            localNotificationsManager.CancelNotification(notificationIds[i]);
            localNotificationsManager.ClearNotification(notificationIds[i]);
        }
    }

#endregion



#region other methods

    /// <summary>
    /// Returns the seconds from now until the set clock time, a given number of days after today,
    /// truncated to int. Example: now 20:00, setting 10:00 and days 2 give 38 hours, which is
    /// 136800.
    /// </summary>
    public static int CalculateDelay(int days)
    {
        System.DateTime now = System.DateTime.Now;

        System.DateTime reminderTime = new System.DateTime(now.Year, now.Month, now.Day,
            GameSettings.Data.pushTimerHour, GameSettings.Data.pushTimerMinute, 0);

        reminderTime = reminderTime.AddDays(days);

        return (int) (reminderTime - now).TotalSeconds;
    }

#endregion
}
