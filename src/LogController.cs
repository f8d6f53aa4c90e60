/*
 * Carries a finished battle's record to the replay: the win code, one LogElement array per log
 * entry, and the player's AI route per entry.
 */
using System.Collections.Generic;

/// <summary>
/// ドロワーに情報を渡すためのクラス
/// </summary>
public class LogController
{
    //終了時のステータス
    public int win;
    //戦闘図面に渡す行動記録
    public List<LogElement[]> elementList = new List<LogElement[]>();
    //戦闘図面に渡すAIのルート
    public List<List<int[]>> route = new List<List<int[]>>();
}

/// <summary>
/// ユニットの記録した情報
/// </summary>
public struct LogElement
{
    /// <summary>
    /// The turn number the replay shows. The int arrays below are indexed by player id, 0 or 1.
    /// </summary>
    public int turn;
    public int[] life;
    public int[] unitHp;
    public int[] unitMp;
    public int[] unitAt;
    public int[] castleHp;
    public int playerID;
    public string command;

    public LogElement(int _turn, int[] _life,
        int[] _unitHp, int[] _unitMp, int[] _unitAt, int[] _castleHp,
        int _playerID, string _command)
    {
        turn = _turn;
        // The arrays are stored as given rather than copied, so later changes to a passed array
        // show up in this element.
        life = _life;
        unitHp = _unitHp;
        unitMp = _unitMp;
        unitAt = _unitAt;
        castleHp = _castleHp;
        playerID = _playerID;
        command = _command;
    }
}
