using System.Linq;

/// <summary>
/// Spawner of Incognitos; each one it spawns hides a bug of the action's type (Incognito.SetType),
/// which comes out when the Incognito is tapped.
/// </summary>
public class IncognitoSpawner : Spawner
{
	private string type;

	public override void ReadParams(ActionData data)
	{
		base.ReadParams(data);
		type = data.type;
	}

	public override void OnSpawnTime()
	{
		base.OnSpawnTime();
		spawnedEnemies.Last().SendMessage("SetType", type);
	}
}
