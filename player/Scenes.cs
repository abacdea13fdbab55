// The start: registers every scene builder and prefab with the engine stand-in (the start and the tests call it).
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("InitLoading", MainMenuScene.InitLoading);
		Host.RegisterScene("Loading", MainMenuScene.Loading);
		Host.RegisterScene("MainMenu", MainMenuScene.MainMenu);
		Host.RegisterScene("LevelMenu", MainMenuScene.LevelMenu);
		Host.RegisterPrefab("DataKeeper", DataKeeperPrefab);
		GameScene.Register();
	}

	// The levels and bugs, read from Resources/DataKeeper.json ({"levels":[LevelData],"bugsConfig":[BugData]}) by the
	// game's own readers.
	static GameObject DataKeeperPrefab()
	{
		LevelLoadingResponse data = new LevelLoadingResponse();
		data.FromJson(Resources.Load<TextAsset>("DataKeeper").text.hashtableFromJson());
		return Host.Prefab(() =>
		{
			DataKeeper keeper = new GameObject("DataKeeper").AddComponent<DataKeeper>();
			keeper.levels = data.levels;
			keeper.bugs = data.bugs;
			return keeper.gameObject;
		});
	}
}
