/// <summary>
/// Load progress of a mission map chapter; only Loaded chapters count toward scroll bounds.
/// </summary>
public enum MissionMapChapterState
{
	Unloaded = 0,
	Loading = 1,
	Loaded = 2
}
