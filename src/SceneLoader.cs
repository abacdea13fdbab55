using UnityEngine;

public class SceneLoader {
    public static Scene ToLoad;

    //"MainMenu" for default. If player gonna go to mainmenu, then 'LevelMenu' scene will be affected by this
    public static Scene fromScene = Scene.MainMenu;

    /// <summary>
    /// The loading scene is entered only after the music fade finishes, through fadeCallback.
    /// </summary>
    public static void LoadLevel(int levelId) {
        Global.LevelId = levelId;
        ToLoad = Scene.Game;
        MusicController.Instance.fadeCallback = Loading;
        MusicController.Instance.FadeOut();
    }

    public static void LoadLevelMenu() {
        fromScene = Scene.MainMenu;
        ToLoad = Scene.LevelMenu;
        // Unlike the other entry points, this one switches immediately, without a music fade.
        Loading();
    }

    public static void LoadMainMenu() {
        ToLoad = Scene.MainMenu;
        MusicController.Instance.fadeCallback = Loading;
        MusicController.Instance.FadeOut();
    }

    public static void Loading() {
        // Goes through the Loading scene, which then reads ToLoad.
        Application.LoadLevelAsync(Scene.Loading.ToString());
    }
}
