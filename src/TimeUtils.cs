/*
 * Gets the current Unix time in seconds, and has a URL helper that appends it.
 */
using System;

public static class TimeUtils
{
	/// <summary>
	/// seconds from 1970
	/// </summary>
	public static int GetTimeStamp()
	{
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	public static string AppenTimestampToUrl(this string url)
	{
		// URLs that already contain a ? are returned unchanged.
		if (!url.Contains("?"))
		{
			return url + "?" + GetTimeStamp();
		}
		return url;
	}
}
