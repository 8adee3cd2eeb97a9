/*
 * A singleton created on first use that exposes progress and settings as int properties backed by
 * PlayerPrefs. Each getter returns 0 when its key is missing, and each setter saves at once. Two
 * setters differ from the rest: the unlocked-levels count only grows, and the score setter adds to
 * the stored value instead of replacing it.
 */
using UnityEngine;

public class PrefsHandler
{
    private static PrefsHandler _instance;
    private string _currentLevelNoPrefKey = "CurrentLevelNo";
    private string _currentPlayerIndexPrefKey = "CurrentPlayerIndex";
    private string _levelsUnlockedPrefKey = "UnlockLevelsCount";

    private string _rateUsPrefsKey = "RateUs";
    private string _rateUsCounterPrefsKey = "RateUsCounter";

    string _playerScore = "PlayerCurrentScore";

    public string _tutorialLevelPlayed = "TutorialLevelPlayed";
    public string _currentPlayingChapter = "PlayingChapter";
    public string _currentPlayingStage="PlayingStage";
    /// <summary>
    /// The instance holds only key strings, so all reads and writes go to the same PlayerPrefs
    /// entries.
    /// </summary>
    public static PrefsHandler GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PrefsHandler();
        }

        return _instance;
    }

    /// <summary>
    /// It holds the current level number
    /// </summary>
    public int CURRENT_LEVEL_NO
    {
        get { return PlayerPrefs.GetInt(_currentLevelNoPrefKey, 0); }
        set
        {
            PlayerPrefs.SetInt(_currentLevelNoPrefKey, value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// It holds the index of current selected player
    /// </summary>
    public int CURRENT_PLAYER_INDEX
    {
        get { return PlayerPrefs.GetInt(_currentPlayerIndexPrefKey, 0); }
        set
        {
            PlayerPrefs.SetInt(_currentPlayerIndexPrefKey, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// It holds the count of unlocked levels and only saves a higher count
    /// </summary>
    public int UNLOCKED_LEVELS_COUNT
    {
        get { return PlayerPrefs.GetInt(_levelsUnlockedPrefKey, 0); }
        set
        {
            // Compares against the stored count, e.g. with 3 stored, assigning 2 is ignored and
            // assigning 5 saves 5.
            if (value > UNLOCKED_LEVELS_COUNT)
            {
                PlayerPrefs.SetInt(_levelsUnlockedPrefKey, value);
                PlayerPrefs.Save();
            }
        }
    }

    public int IS_RATED
    {
        get { return PlayerPrefs.GetInt(_rateUsPrefsKey, 0); }
        set
        {
            PlayerPrefs.SetInt(_rateUsPrefsKey, value);
            PlayerPrefs.Save();
        }
    }
    public int RATE_US_COUNTER
    {
        get { return PlayerPrefs.GetInt(_rateUsCounterPrefsKey, 0); }
        set
        {
            PlayerPrefs.SetInt(_rateUsCounterPrefsKey, value);
            PlayerPrefs.Save();
        }
    }

    public int PLAYER_CURRENT_SCORE
    {
        get { return PlayerPrefs.GetInt(_playerScore, 0); }
        set
        {
            // Adds to the stored score: with 40 stored, assigning 10 saves 50. Assigning a running
            // total would count it twice, assigning 0 changes nothing, and a negative value
            // subtracts.
            PlayerPrefs.SetInt(_playerScore, value+ PLAYER_CURRENT_SCORE);
            PlayerPrefs.Save();
        }
    }

    public int IS_TUTORIAL_LEVEL_PLAYED
    {
        get { return PlayerPrefs.GetInt(_tutorialLevelPlayed, 0); }
        set
        {
            PlayerPrefs.SetInt(_tutorialLevelPlayed, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// LevelsHandler reads this as 1-based: 1 and 2 pick a chapter's stage list, and the default 0
    /// matches neither, so no stage loads.
    /// </summary>
    public int CURRENT_PLAYING_CHAPTER
    {
        get { return PlayerPrefs.GetInt(_currentPlayingChapter, 0); }
        set
        {
            PlayerPrefs.SetInt(_currentPlayingChapter, value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Also 1-based for LevelsHandler, which subtracts 1 to get a list index, e.g. stage 3 loads
    /// index 2.
    /// </summary>
    public int CURRENT_PLAYING_STAGE
    {
        get { return PlayerPrefs.GetInt(_currentPlayingStage, 0); }
        set
        {
            PlayerPrefs.SetInt(_currentPlayingStage, value);
            PlayerPrefs.Save();
        }
    }
}
