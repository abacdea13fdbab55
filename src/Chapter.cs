/*
 * Plain data for the level map: chapters hold a level range, music theme, star gate and levels
 * keyed by level id.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level
{
    public int previousLevel;
    public Vector2 levelPosition;
}

public class Chapter
{
    public int starsToComplete;
    public int firstLevel;
    public int lastLevel;
    public int musicTheme;

    public Dictionary<int, Level> levels = new Dictionary<int, Level>();
}
