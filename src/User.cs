/*
 * Persistent singleton that holds the player's program JSON and wraps PlayerPrefs for progress
 * data. The stored data covers tutorial completion, purchase support, per-stage clears, the
 * help-battle unlock count and the shop prompt threshold. Booleans are stored as the ints 0 and 1,
 * and each setter saves immediately. The program string starts as a fresh AI's JSON, and Load
 * replaces it only when a saved value exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class User : MonoBehaviour
{
    public static User GetInstance()
    {
        if (Instance == null)
        {
            GameObject obj = new GameObject("User");
            Instance = obj.AddComponent<User>();
            DontDestroyOnLoad(obj);
        }
        return Instance;
    }
    private static User Instance = null;

    private const string AI_KEY = "AI_DATA";
    private const string TUTORIAL_KEY = "TUTORIAL_KEY";
    private const string PURCHASE_SUPPORT_KEY = "PURCHASE_SUPPORT_KEY";
    private const string CLEAR_STAGE_KEY = "CLEAR_STAGE_";
    private const string ONE_AI_CLEAR_STAGE_MAX_KEY = "ONE_AI_CLEAR_STAGE_MAX_KEY";
    private const string MAX_HIGHT_SPEED_CLICK_COUT_KEY = "MAX_HIGHT_SPEED_CLICK_COUT_KEY";
    /// <summary>
    /// Int encodings for stored booleans. Because readers compare against these values, any stored
    /// value other than 1 reads as false in IsPurchaseSupprtCompleted and GetStageClearList.
    /// IsCompleteTutorial, by contrast, treats any nonzero value as true.
    /// </summary>
    int FALSE = 0;
    int TRUE = 1;

    /// <summary>
    /// Static and never saved, so it resets to false on each launch, independently of the stored
    /// tutorial key.
    /// </summary>
    public static bool IsTutorialFinished=false;
    public static bool HelpBattleMode = false;

    public string ai_string = new AI().GetJson();

    public int GetHighSpeedMaxCount()
    {
        // Returns 10 presses until a smaller value has been stored.
        return PlayerPrefs.GetInt(MAX_HIGHT_SPEED_CLICK_COUT_KEY, 10);
    }

    public void SetHighSpeedMaxCount(int _value)
    {
        PlayerPrefs.SetInt(MAX_HIGHT_SPEED_CLICK_COUT_KEY, _value);
        PlayerPrefs.Save();
    }

    public List<bool> GetStageClearList()
    {
        List<bool> _list = new List<bool>();
        // One entry per built-in opponent. Indexes with no stored value read as false.
        int cpuDataSize = CPUDataBase.GetInstance().cpuList.Count;
        for (int i = 0; i < cpuDataSize; i++)
        {
            int value = PlayerPrefs.GetInt(CLEAR_STAGE_KEY + i, FALSE);
            if (value == TRUE)
            {
                _list.Add(true);
            }
            else
            {
                _list.Add(false);
            }
        }
        return _list;
    }

    public void SetStageClearList(int _i,bool _value)
    {
        if (_value)
        {
            PlayerPrefs.SetInt(CLEAR_STAGE_KEY + _i, TRUE);
        }
        else
        {
            PlayerPrefs.SetInt(CLEAR_STAGE_KEY + _i, FALSE);
        }
        PlayerPrefs.Save();
    }

    public bool IsCompleteTutorial()
    {
        int value = PlayerPrefs.GetInt(TUTORIAL_KEY, FALSE);
        if (value == FALSE)
        {
            return false;
        }
        return true;
    }

    public void SetCompleteTutorial(bool _value)
    {
        if (_value)
        {
            PlayerPrefs.SetInt(TUTORIAL_KEY, TRUE);
        }
        else
        {
            PlayerPrefs.SetInt(TUTORIAL_KEY, FALSE);
        }
        PlayerPrefs.Save();
    }

    // どのaiをお手本にして何個クリアしているか
    public int GetOneAIClearCount()
    {
        return PlayerPrefs.GetInt(ONE_AI_CLEAR_STAGE_MAX_KEY,0);
    }

    public void SetOneAIClearCount(int _value)
    {
        PlayerPrefs.SetInt(ONE_AI_CLEAR_STAGE_MAX_KEY, _value);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        // The current string is the fallback, so a player with nothing saved keeps the fresh AI
        // JSON.
        ai_string = PlayerPrefs.GetString(AI_KEY, ai_string);
    }

    public void PurchaseSupprtComplete()
    {
        PlayerPrefs.SetInt(PURCHASE_SUPPORT_KEY, TRUE);
        PlayerPrefs.Save();
    }

    public bool IsPurchaseSupprtCompleted()
    {
        int value = PlayerPrefs.GetInt(PURCHASE_SUPPORT_KEY, FALSE);
        if (value == TRUE)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets only the in-memory program; Save must be called to persist it.
    /// </summary>
    public void SetTutorial()
    {
        AI ai = new AI();
        ai_string = ai.GetJson();
    }

    public void Save()
    {
        PlayerPrefs.SetString(AI_KEY , ai_string);
        PlayerPrefs.Save();
    }

    public void DeleteAI()
    {
        // After deletion, Load keeps whatever program is in memory, since its fallback is the
        // current string.
        PlayerPrefs.DeleteKey(AI_KEY);
        PlayerPrefs.Save();
    }
}
