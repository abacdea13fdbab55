/// <summary>
/// Name of the platform the game is built for, sent with each request.
/// </summary>
public static class Platform
{
	/// <summary>
	/// The game is the Android build (its store, Facebook and OBB plugins are Android ones).
	/// </summary>
	public static string GetName()
	{
		return "Android";
	}
}
