/*
 * Holds the chapter and level map loaded from a JSON resource, plus per-level stars and scores
 * persisted in player prefs. The lazy singleton loads the map once and then hooks settings and
 * messenger events. Progress queries such as LastCompletedLevel, UserPointerLevel and
 * AvailableLevel combine stored stars with chapter star gates. Chapter gates are filled in only
 * after game settings finish loading; before that they stay at zero. The class also resets all
 * saved progress and unlocks levels and power-ups for testing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelsSettings
{
    private static LevelsSettings _instance;

    public Dictionary<int, Chapter> chapters = new Dictionary<int, Chapter>();
    private int _focusLevel = -1;

    public int _userPointerDestinationLevelId;
    public bool showLoginOnStart = false;
    public bool showGameCompleted;

    private List<ChapterConfig> chaptersConfigList = new List<ChapterConfig>();
    private Dictionary<string, string> connectFbLevel = new Dictionary<string, string>();

    private PlayerPrefsIntPairDictionary _stars = new PlayerPrefsIntPairDictionary("Stars for levels");
    private PlayerPrefsIntPairDictionary _scores = new PlayerPrefsIntPairDictionary("Score for levels");

    public static LevelsSettings Instance
    {
        get
        {
            // Config is loaded before the event hooks are added, and the hooks are added only on
            // this first creation.
            if (_instance == null)
            {
                _instance = new LevelsSettings();
                _instance.GetChaptersConfig();

                GameSettings.OnGameSettingsLoaded += _instance.ChangeStarsForChapters;
                Messenger.AddListener("OverrideLocal", _instance.OnOverrideLocal);
                Messenger.AddListener<bool>("OnAuthentication", _instance.OnAuthentication);
            }
            return _instance;
        }
    }

    public int LastCompletedLevel
    {
        get
        {
            // Highest level id with at least one star; levels stored with 0 stars are skipped.
            // Example: stars {1:3, 2:1, 5:0} give 2, and no stars at all give 0.
            var max = 0;

            foreach (var data in _stars.Data)
            {
                if (int.Parse(data.Value) > 0 && int.Parse(data.Key) > max)
                {
                    max = int.Parse(data.Key);
                }
            }

            return max;
        }
    }

    public int FocusLevel
    {
        get
        {
            // The value -1 marks the focus as not yet computed. Example: with 60 levels and level
            // 60 done, 61 is clamped to 60.
            if (_focusLevel == -1)
            {
                _focusLevel = Mathf.Clamp(LastCompletedLevel + 1, 0, LevelsAmount);
            }

            return _focusLevel;
        }
        set { _focusLevel = Mathf.Clamp(value, 0, LevelsAmount); }
    }

    public int UserPointerLevel
    {
        get
        {
            var lastCompletedLevel = LastCompletedLevel;

            // Moving on requires the previous chapter to have met its star gate. Example: if level
            // 21 opens chapter 2, this checks whether chapter 1 has enough stars. Unknown ids map
            // to chapter 1, and chapter 0 always passes.
            if (GetChapterState(FindChapterByLevel(lastCompletedLevel + 1) - 1)
                && (lastCompletedLevel + 1) <= LevelsAmount)
            {
                return lastCompletedLevel + 1;
            }

            return lastCompletedLevel;
        }
    }

    public int AvailableLevel
    {
        get
        {
            var lastCompletedLevel = LastCompletedLevel;

            // Uses the same rule as UserPointerLevel, but returns -1 instead of staying on the
            // last completed level.
            if (GetChapterState(FindChapterByLevel(lastCompletedLevel + 1) - 1)
                && (lastCompletedLevel + 1) <= LevelsAmount)
            {
                return lastCompletedLevel + 1;
            }

            return -1;
        }
    }

    public int LevelsAmount { get; private set; }
    public int ChaptersAmount { get; private set; }
    
    public int UserPointerDestinationLevelId
    {
        get { return _userPointerDestinationLevelId; }
        // Any value outside 0..LevelsAmount becomes 0.
        set { _userPointerDestinationLevelId = (value < 0 || value > LevelsAmount) ? 0 : value; }
    }

    public void ResetFocusLevel()
    {
        _focusLevel = -1;
    }

    public int GetStarsCount(int levelId) {
        return _stars[levelId];
    }

    public void SetStarsCount(int levelId, int starsCount) {
        _stars[levelId] = starsCount;
    }

    public int GetScore(int levelId) {
        return _scores[levelId];
    }

    public void SetScore(int levelId, int score) {
        _scores[levelId] = score;
    }

    public void Instantiate()
    {}
    
    public void IsNeedLogin(int levelId)
    {
        // Reaching the final level id flags the end-of-game screen.
        if (levelId == LevelsAmount)
        {
            showGameCompleted = true;
        }

        string prefValue = PlayerPrefsExt.GetString("Connect Fb in levels");

        // The first call only seeds every login level as "False" and saves; it never sets
        // showLoginOnStart, even if this level is in the list.
        if (String.IsNullOrEmpty(prefValue))
        {
            int[] loginLevels = GameSettings.Data.connectFbLevel;

            foreach (int id in loginLevels)
            {
                connectFbLevel[id.ToString()] = "False";
            }

            PlayerPrefsExt.SetString("Connect Fb in levels", MiniJSON.jsonEncode(connectFbLevel));
            PlayerPrefsExt.Save();
        }
        else
        {
            connectFbLevel = MiniJsonExtensions.HashtableToDictionary<string, string>(MiniJsonExtensions.hashtableFromJson(prefValue));

            // Each listed level prompts for login once: it is flipped to "True" and saved straight
            // away.
            if (connectFbLevel.ContainsKey(levelId.ToString()) && connectFbLevel[levelId.ToString()] == "False")
            {
                showLoginOnStart = true;
                connectFbLevel[levelId.ToString()] = "True";

                PlayerPrefsExt.SetString("Connect Fb in levels", MiniJSON.jsonEncode(connectFbLevel));
                PlayerPrefsExt.Save();
            }
        }
    }
    
    public bool GetChapterState(int chapterId)
    {
        // Other ids index the dictionary directly, so they must be loaded chapter ids or the
        // lookup throws.
        if (chapterId == 0) {
            return true; //first chapter is always opened
        }

        return CalculateChapterStars(chapterId) >= chapters[chapterId].starsToComplete;
    }

    public int CalculateChapterStars(int chapterId)
    {
        // Sums stars from firstLevel to lastLevel inclusive; levels without a record count 0.
        // Example: 3, 2 and none give 5.
        var stars = 0;

        for (var i = Instance.chapters[chapterId].firstLevel; i <= Instance.chapters[chapterId].lastLevel; i++) {
            stars += Instance.GetStarsCount(i);
        }

        return stars;
    }

    public int AllChapterLevelsComplete(int levelId)
    {
        // Assumes chapter ids run 1..Count; returns the chapter whose last level is levelId, or
        // -1.
        for (var i = 1; i <= chapters.Count; i++) {
            if (levelId == chapters[i].lastLevel) {
                return i;
            }
        }
        
        return -1;
    }

    public int FindChapterByLevel(int levelId)
    {
        // Returns the first chapter whose level map has this id, and falls back to 1 when no
        // chapter has it.
        foreach (var chapter in chapters) {
            if (chapter.Value.levels.ContainsKey(levelId)) {
                return chapter.Key;
            }
        }
        
        return 1;
    }

    public void ResetProgress()
    {
        // Lives are restored by adding the maximum, which AddLives caps at the maximum.
        FacebookController.Instance.Logout();
        
        //ResetInventory
        Inventory.Instance.SetJuice(GameSettings.Data.juiceOnStart);
        LivesController.Instance.AddLives(GameSettings.Instance.maxLivesCount);

        // Clear on each dictionary deletes its own prefs key and saves at once.
        _stars.Clear();
        _scores.Clear();
        ResetFocusLevel();
        connectFbLevel.Clear();
        showLoginOnStart = false;
        
        // Tutorial, hint, rate-us and purchase keys are deleted so those prompts can appear again;
        // the single Save at the end writes these deletions.
        PlayerPrefsExt.DeleteKey("Chapters states");
        
        PlayerPrefsExt.DeleteKey("Restore Timer Start");
        PlayerPrefsExt.DeleteKey("Connect Fb in levels");

        PlayerPrefsExt.DeleteKey("RateUsGate");
        PlayerPrefsExt.DeleteKey("NeverAskAgainRateUs");
        PlayerPrefsExt.DeleteKey("LastTimeAskedRateUs");
        PlayerPrefsExt.DeleteKey("GamesPlayedRateUs");
        PlayerPrefsExt.DeleteKey("RateUsShown");
        
        PlayerPrefsExt.DeleteKey("AvailableSaveMeFree");
        
        PlayerPrefsExt.DeleteKey("DiggerTapTutorial");
        PlayerPrefsExt.DeleteKey("friendly_bug_tap_tutorial");
        PlayerPrefsExt.DeleteKey("IceTapTutorial");
        PlayerPrefsExt.DeleteKey("WoodenTapTutorial");

        PlayerPrefsExt.DeleteKey(PowerUp.ElectricShield.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Freeze.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Frog1.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Frog2.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Frog3.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.GodFinger.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Katana.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Mine.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Napalm.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.RadarShield.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.Shield.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.SlowShield.ToString() + "HintUsed");
        PlayerPrefsExt.DeleteKey(PowerUp.ThunderFinger.ToString() + "HintUsed");

        Inventory.Instance.Reset(PowerUp.Shield);
        Inventory.Instance.Reset(PowerUp.ElectricShield);
        Inventory.Instance.Reset(PowerUp.GodFinger);
        Inventory.Instance.Reset(PowerUp.Napalm);
        Inventory.Instance.Reset(PowerUp.Freeze);
        Inventory.Instance.Reset(PowerUp.Katana);
        Inventory.Instance.Reset(PowerUp.Spray);
        Inventory.Instance.Reset(PowerUp.SlowShield);
        Inventory.Instance.Reset(PowerUp.Frog1);
        Inventory.Instance.Reset(PowerUp.Frog2);
        Inventory.Instance.Reset(PowerUp.Frog3);
        Inventory.Instance.Reset(PowerUp.RadarShield);
        Inventory.Instance.Reset(PowerUp.ThunderFinger);
        Inventory.Instance.Reset(PowerUp.Mine);
        Inventory.Instance.Reset(PowerUp.RestoreFood);

        PlayerPrefsExt.DeleteKey("PurchaseCompleted");

        PlayerPrefsExt.Save();
    }
    
    private void UnlockPowerups(int levelID)
    {
        // Maps each power-up type to the lowest level id that has a Loot tutorial for it. The
        // shared level list is sorted in place by id so the first match found is the lowest.
        var powerLevels = new Dictionary<string, int>();
        var levels = DataLoader.Instance.levels;

        if (levels != null) {
            levels.Sort((l1, l2) => l1.id.CompareTo(l2.id));

            foreach (var data in levels) {
                foreach (var tutorial in data.tutorials) {
                    if (tutorial.tutorialType == "Loot" && !powerLevels.ContainsKey(tutorial.type)) {
                        powerLevels.Add(tutorial.type, data.id);
                    }
                }
            }
        }

        // Each type checked below must have a Loot tutorial in the loaded levels, because a
        // missing key makes the indexer throw. A power-up unlocks only strictly after its level:
        // Loot at 12 unlocks for levelID 13, not 12.
        if (levelID > powerLevels[PowerUp.Frog1.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Frog1);
        }
        if (levelID > powerLevels[PowerUp.Shield.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Shield);
        }
        if (levelID > powerLevels[PowerUp.Katana.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Katana);
        }
        if (levelID > powerLevels[PowerUp.Freeze.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Freeze);
        }
        if (levelID > powerLevels[PowerUp.Frog2.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Frog2);
        }
        if (levelID > powerLevels[PowerUp.Mine.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Mine);
        }
        if (levelID > powerLevels[PowerUp.ElectricShield.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.ElectricShield);
        }
        if (levelID > powerLevels[PowerUp.ThunderFinger.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.ThunderFinger);
        }
        if (levelID > powerLevels[PowerUp.Frog3.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Frog3);
        }
        if (levelID > powerLevels[PowerUp.RadarShield.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.RadarShield);
        }
        if (levelID > powerLevels[PowerUp.SlowShield.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.SlowShield);
        }
        if (levelID > powerLevels[PowerUp.GodFinger.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.GodFinger);
        }
        if (levelID > powerLevels[PowerUp.Napalm.ToString()])
        {
            Inventory.Instance.UnlockAndAdd(PowerUp.Napalm);
        }
    }

    public void UnlockAll(int levelId)
    {
        // Gives 3 stars to every level up to levelId; each write re-encodes and saves the star
        // prefs.
        for (var i = 1; i <= levelId; i++) {
            SetStarsCount(i, 3);
        }

        UnlockPowerups(levelId);
    }

    private void GetChaptersConfig ()
    {
        var json = Resources.Load("MissionMap/ChaptersConfig", typeof(TextAsset)) as TextAsset;

        var arrayList = MiniJsonExtensions.arrayListFromJson(json.text);
        chaptersConfigList = MiniJsonExtensions.toList<ChapterConfig>(arrayList);
        
        // LevelsAmount is the total number of configured levels across all chapters, not the
        // highest level id.
        var levelCount = 0;

        foreach (var chapterConfig in chaptersConfigList)
        {
            // starsToComplete stays 0 here until ChangeStarsForChapters runs on the
            // settings-loaded event.
            var chapter = new Chapter {
                firstLevel = chapterConfig.firstLevel,
                lastLevel = chapterConfig.lastLevel,
                musicTheme = chapterConfig.musicTheme
            };

            foreach (var levelConfig in chapterConfig.levels)
            {
                var level = new Level {
                    previousLevel = levelConfig.previousLevel,
                    levelPosition = new Vector2(levelConfig.position_x, levelConfig.position_y)
                };

                // A repeated level id within a chapter, or a repeated chapter id below, makes
                // Dictionary.Add throw.
                chapter.levels.Add(levelConfig.levelID, level);
                levelCount += 1;
            }

            chapters.Add(chapterConfig.chapterID, chapter);
        }

        LevelsAmount = levelCount;
        ChaptersAmount = chapters.Count;
    }

    private void ChangeStarsForChapters()
    {
        for (var i = 1; i <= chapters.Count; i++) {
            // Chapter i takes its gate from array index i - 1, so ids must run 1..Count and the
            // array must have at least Count entries.
            chapters[i].starsToComplete = GameSettings.Data.chapterGateStarsUnlock[i - 1];
        }
    }
    
    private void OnOverrideLocal()
    {
        UserPointerDestinationLevelId = 0;
    }

    private void OnAuthentication(bool authenticated)
    {
        if (authenticated) {
            var scores = new Dictionary<string, object>();

            foreach (var data in _scores.Data) {
                // Stored scores become "level_<id>" keys with integer values before they are sent.
                scores["level_" + data.Key] = int.Parse(data.Value);
            }

            FacebookController.Instance.UpdateUserScoresForLevels(scores);
        }
    }
}
