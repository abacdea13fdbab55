/// <summary>
/// Spawner of small bugs; it spawns as Spawner does.
/// </summary>
public class SmallBugSpawner : Spawner
{
}
