/*
 * Schedules one reward reminder as local notification 4, a day from now at the configured hour and
 * minute, and cancels it. It uses the same static events of the notification manager as the other
 * reminders.
 */
using UnityEngine;


public class RewardNotification : MonoBehaviour
{
#region private members

    // id нотификационки о ежечасной награде.
    private int notificationId = 4;

#endregion



#region unity methods

    private void Awake()
    {
        LocalNotificationsManager.ScheduleLocalNotificationsCallback += OnScheduleLocalNotifications;

        LocalNotificationsManager.ClearNotificationsCallback += OnClearNotificationsCallback;
    }

    private void OnDestroy()
    {
        LocalNotificationsManager.ScheduleLocalNotificationsCallback -= OnScheduleLocalNotifications;

        LocalNotificationsManager.ClearNotificationsCallback -= OnClearNotificationsCallback;
    }

#endregion



#region callbacks methods

    private void OnScheduleLocalNotifications(LocalNotificationsManager localNotificationsManager)
    {
        // Если push для наград включено
        if (GameSettings.Data.pushRewardEnable)
        {
            // Создание нотификейшена
            LocalNotificationData notificationData = new LocalNotificationData();

            notificationData.id = notificationId;
            notificationData.alertTitle = Localization.Get("daily_reward_reminder_alert_title");
            notificationData.alertBody = Localization.Get("daily_reward_reminder_alert_body");
            // Uses the daily helper with one day: at 20:00 with a 10:00 setting it gives 14 hours,
            // which is 50400 seconds.
            notificationData.delay = DailyReminderNotification.CalculateDelay(1);

            // Планирование выхода
            localNotificationsManager.ScheduleNotification(notificationData);
        }
    }

    private void OnClearNotificationsCallback(LocalNotificationsManager localNotificationsManager)
    {
        localNotificationsManager.CancelNotification(notificationId);
        localNotificationsManager.ClearNotification(notificationId);
    }

#endregion
}
