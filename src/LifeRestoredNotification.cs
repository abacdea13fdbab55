/*
 * Schedules notification 5 for the moment lives are full again, and cancels it, through the same
 * static schedule and clear events of the notification manager. It is scheduled only when its
 * setting is on and the current lives are at or below the configured threshold.
 */
using UnityEngine;



/// <summary>
/// Напоминалка о том, что восстановлены жизни
/// </summary>
public class LifeRestoredNotification : MonoBehaviour
{
    // id нотификационки о том, что вернулись все жизни.
    private int notificationId = 5;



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
        if (GameSettings.Data.pushEnergyFullEnable)
        {
            LocalNotificationData notificationData = new LocalNotificationData();
            notificationData.id = notificationId;
            notificationData.alertTitle = Localization.Get("life_restored_reminder_alert_title");
            notificationData.alertBody = Localization.Get("life_restored_reminder_alert_body");

            // Время восстановления единицы жизни
            int restoreTime = GameSettings.Data.lifeRefillTime;

            // If the lives controller is missing or there are too many lives, nothing is
            // scheduled.
            if (LivesController.Instance != null && LivesController.Instance.LivesCount <=
                GameSettings.Data.lifeNotificationCondition)
            {
                // Время выхода уведомления
                notificationData.delay = (GameSettings.Instance.maxLivesCount - LivesController.Instance.LivesCount) *
                           restoreTime - restoreTime + LivesController.Instance.timer.TotalSeconds;

                localNotificationsManager.ScheduleNotification(notificationData);
            }
        }
    }

    private void OnClearNotificationsCallback(LocalNotificationsManager localNotificationsManager)
    {
        localNotificationsManager.CancelNotification(notificationId);
        localNotificationsManager.ClearNotification(notificationId);
    }

#endregion
}
