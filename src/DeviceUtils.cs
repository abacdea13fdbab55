using System.Net.NetworkInformation;

/// <summary>
/// Device queries.
/// </summary>
public static class DeviceUtils
{
	/// <summary>
	/// True when any network connection is up; it does not prove the server can be reached.
	/// </summary>
	public static bool IsNetworkReachable
	{
		get { return NetworkInterface.GetIsNetworkAvailable(); }
	}
}
