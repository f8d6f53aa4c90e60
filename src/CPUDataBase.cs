/*
 * Holds the built-in opponent programs as JSON strings, with a parallel list of names, and exposes
 * the one chosen by currentID through ai_string. A lazily created singleton survives scene loads,
 * and Awake calls Load, so ai_string is filled as soon as the component is added. Load uses a
 * fixed tutorial program until the static tutorial flag is set. Otherwise it uses the entry at
 * currentID, and the entry named ミラーマン is overwritten with the player's own program. Save writes
 * ai_string to PlayerPrefs under a per-index key and logs every entry as escaped, quoted,
 * comma-terminated lines. DeleteAI removes those keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CPUDataBase : MonoBehaviour
{
    /// <summary>
    /// Each entry describes a 4 by 5 grid with a blockList in which plain BlockBase items with a
    /// null target mark empty cells. IfBlock items carry conditions, trueArrow and falseArrow.
    /// Indexes line up with cpuNameList, and currentID selects one entry.
    /// </summary>
    public List<string> cpuList = new List<string>()
    {
        @"{""BLOCK_LINE_MAX"":4,""BLOCK_ROW_MAX"":5,""blockList"":[{""action"":""attack"",""mp"":5,""type"":""ActionBlock"",""target"":""enemy_castle""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null}]}",
        @"{""BLOCK_LINE_MAX"":4,""BLOCK_ROW_MAX"":5,""blockList"":[{""action"":""attack"",""mp"":5,""type"":""ActionBlock"",""target"":""enemy""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null}]}",
        @"{""BLOCK_LINE_MAX"":4,""BLOCK_ROW_MAX"":5,""blockList"":[{""conditions"":[""hp"",""min_max"",""0"",""0""],""trueArrow"":[0,1],""falseArrow"":[1,0],""type"":""IfBlock"",""target"":""self""},{""action"":""attack"",""mp"":5,""type"":""ActionBlock"",""target"":""enemy_castle""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""conditions"":[""action"",""previous"",""enemy_castle"",""attack""],""trueArrow"":[0,1],""falseArrow"":[1,0],""type"":""IfBlock"",""target"":""enemy_soldier""},{""action"":""attack"",""mp"":5,""type"":""ActionBlock"",""target"":""enemy""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""action"":""guard"",""mp"":4,""type"":""ActionBlock"",""target"":""self""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null}]}",
        @"{""BLOCK_LINE_MAX"":4,""BLOCK_ROW_MAX"":5,""blockList"":[{""conditions"":[""action"",""previous"",""enemy"",""attack""],""trueArrow"":[1,1],""falseArrow"":[1,0],""type"":""IfBlock"",""target"":""enemy_soldier""},{""action"":""attack"",""mp"":5,""type"":""ActionBlock"",""target"":""enemy""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""conditions"":[""turn"",""min_max"",""0"",""30""],""trueArrow"":[0,1],""falseArrow"":[1,0],""type"":""IfBlock"",""target"":""timer""},{""conditions"":[""hp"",""min_max"",""0"",""0""],""trueArrow"":[1,-1],""falseArrow"":[-1,0],""type"":""IfBlock"",""target"":""enemy_soldier""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""action"":""at_up"",""mp"":10,""type"":""ActionBlock"",""target"":""self""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null}]}",
        @"{""BLOCK_LINE_MAX"":4,""BLOCK_ROW_MAX"":5,""blockList"":[{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null}]}",
    };
    /// <summary>
    /// Names matched to cpuList by index. GetName reads this list at currentID, and Load compares
    /// against one name here to decide which entry is replaced by the player's program.
    /// </summary>
    public List<string> cpuNameList = new List<string>()
    {
        "攻城マン","攻撃マン","ガードマン","びっくりマン","ミラーマン",
    };
    private static CPUDataBase Instance = null;
    /// <summary>
    /// Used instead of any cpuList entry while the tutorial flag is unset. It is never written into
    /// cpuList.
    /// </summary>
    private string tutorial_cpu = @"{""BLOCK_LINE_MAX"":4,""BLOCK_ROW_MAX"":5,""blockList"":[{""conditions"":[""mp"",""min_max"",""0"",""10""],""trueArrow"":[0,1],""falseArrow"":[1,0],""type"":""IfBlock"",""target"":""self""},{""action"":""mp_up"",""mp"":0,""type"":""ActionBlock"",""target"":""self""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""conditions"":[""hp"",""min_max"",""0"",""50""],""trueArrow"":[0,1],""falseArrow"":[1,0],""type"":""IfBlock"",""target"":""enemy_castle""},{""action"":""attack"",""mp"":5,""type"":""ActionBlock"",""target"":""enemy_soldier""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""action"":""attack"",""mp"":5,""type"":""ActionBlock"",""target"":""enemy_castle""},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null},{""type"":""BlockBase"",""target"":null}]}";

    /// <summary>
    /// On the first call, creates a GameObject carrying this component and marks it
    /// DontDestroyOnLoad, so the same lists, currentID and mode flag persist across scene loads.
    /// Awake does not assign Instance, so a CPUDataBase placed in a scene by other means is not the
    /// one returned here.
    /// </summary>
    public static CPUDataBase GetInstance()
    {
        if (Instance == null)
        {
            GameObject obj = new GameObject("CPUDataBase");
            Instance = obj.AddComponent<CPUDataBase>();
            DontDestroyOnLoad(obj);
        }
        return Instance;
    }

    /// <summary>
    /// Prefix for the per-opponent save keys, with the index appended; for example AI_DATA_CPU2 for
    /// currentID 2.
    /// </summary>
    private const string AI_KEY = "AI_DATA_CPU";

    /// <summary>
    /// Index into both cpuList and cpuNameList, set before Load (for example by the help-battle
    /// buttons). It is not range-checked, so a value outside the lists throws in Load and GetName.
    /// </summary>
    public int currentID = 0;
    /// <summary>
    /// Toggled and read by the main menu to switch the button label and hide the craft button.
    /// </summary>
    public bool enemyCraftMode = false;
    public string ai_string;

    /// <summary>
    /// Unity runs Awake inside AddComponent for the new active object, so ai_string is already
    /// loaded when GetInstance returns.
    /// </summary>
    private void Awake()
    {
        Load();
    }

    public string GetName()
    {
        return cpuNameList[currentID];
    }

    public void Load()
    {
        // This checks the static flag, which starts false each run, not the saved tutorial key.
        if (!User.IsTutorialFinished)
        {
            ai_string = tutorial_cpu;
        }
        else
        {
            ai_string = cpuList[currentID];
            // For the named entry, the player's current program overwrites the list slot itself.
            // The slot stays replaced in memory until a later Load for that index overwrites it
            // again.
            if(cpuNameList[currentID]== "ミラーマン")
            {
                cpuList[currentID] = User.GetInstance().ai_string;
                ai_string = cpuList[currentID];
            }
        }
    }

    public void Save()
    {
        // The key is the prefix plus currentID.
        PlayerPrefs.SetString(AI_KEY + currentID, ai_string);
        PlayerPrefs.Save();
        Debug.Log(ai_string);
        string addList = string.Empty;
        // Builds a listing of every opponent, preferring the saved value for each index and
        // falling back to the built-in string. The listing is only logged.
        for (int i = 0; i < cpuList.Count; i++)
        {
            string entry = PlayerPrefs.GetString(AI_KEY + i, cpuList[i]);
            // Escapes quotes and wraps the entry as a quoted, comma-terminated line; for example
            // {"a":1} becomes "{\"a\":1}",.
            entry = entry.Replace("\"", "\\\"");
            entry = "\"" + entry + "\",\n";
            addList += entry;
        }
        Debug.Log(addList);
        PlayerPrefs.Save();
    }

    public void DeleteAI()
    {
        // Deletes the keys for every index in cpuList. In-memory entries, including a replaced
        // slot, are left as they are.
        for (int i = 0; i < cpuList.Count; i++)
        {
            PlayerPrefs.DeleteKey(AI_KEY + i);
        }
        PlayerPrefs.Save();
    }
}
