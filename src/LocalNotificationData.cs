/*
 * Plain data for one local notification. The shown callers fill only id, title, body and delay,
 * and delay is in seconds from scheduling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class LocalNotificationData
{
#region fields

    public int id;
    public string alertAction;
    public string alertTitle;
    public string alertBody;
    public string alertLaunchImage;
    public int applicationIconBadgeNumber;
    public double delay;
    public bool hasAction;
    public string soundName;
    public string timeZone;
    public IDictionary userInfo;

#endregion
}
