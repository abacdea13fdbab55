/*
 * Serializable identifiers of the game's scenes, numbered from zero in the order listed.
 */
using System;

[Serializable]
public enum Scene
{
    Game,
    LevelMenu,
    InitLoading,
    Loading,
    MainMenu
}
