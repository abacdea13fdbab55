/*
 * Serializable state of a game level: finished, or running either paused or unpaused.
 */
using System;

[Serializable]
public enum LevelState
{
    Finished = 0,
    Unpaused = 1,
    Paused = 2,
}
