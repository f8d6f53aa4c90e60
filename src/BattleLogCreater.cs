/*
 * GetLogs runs Calc, which calls UpdateCalc in a loop that exits once count passes 20, so 21
 * times, then returns the logs field.
 */
using UnityEngine;

public class BattleLogCreater
{　
    string logs = string.Empty;

    public BattleLogCreater()
    {
    }

    void Calc(string _data1, string _data2)
    {
        bool finish = false;
        int count = 0;
        while (!finish)
        {
            UpdateCalc();
            count++;
            if (count > 20) break;
        }
    }

    void UpdateCalc()
    {
    }

    public string GetLogs(string _data1, string _data2)
    {
        Calc(_data1, _data2);
        return logs;
    }
}
