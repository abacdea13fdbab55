/// <summary>
/// Shared static settings: the camera size, a derived height of twice that size (768 by default),
/// and the current level id.
/// </summary>
public class Global {
	public static float CameraSize = 384;

	public static float CameraHeight {
		get {
			return CameraSize * 2;
		}
	}

	public static int LevelId = 0;
}
