using System.Collections.Generic;

/// <summary>
/// Fights one battle between two programs and records it turn by turn in log for the replay.
/// Side 0 is the player and side 1 the CPU, which moves first ("敵が先攻").
/// </summary>
public class BattleController
{
    const int PLAYER = 0;
    const int CPU = 1;
    const int DRAW = 2;
    const int TURN_MAX = 30;
    const int UNIT_MAX = 2;
    const int CASTLE_MAX = 2;
    const int LIFE = 3;
    const int UNIT_HP = 100;
    const int UNIT_MP = 100;
    const int UNIT_AT = 20;
    const int UNIT_DIFF = 0;
    const int CASTLE_HP = 400;
    const int CASTLE_AT = 0;
    const int CASTLE_DIFF = 0;
    // The CPU moves first.
    static readonly int[] TURN_ORDER = { CPU, PLAYER };

    public LogController log = new LogController();

    public void SettingFieldMap(ref FieldMap _fieldMap, string _playerJson, string _cpuJson)
    {
        _fieldMap = new FieldMap(TURN_MAX, UNIT_MAX, CASTLE_MAX);
        _fieldMap.UnitList[PLAYER] = new Unit(PLAYER, LIFE, UNIT_HP, UNIT_MP, _playerJson, UNIT_AT, UNIT_DIFF);
        _fieldMap.UnitList[CPU] = new Unit(CPU, LIFE, UNIT_HP, UNIT_MP, _cpuJson, UNIT_AT, UNIT_DIFF);
        for (int i = 0; i < CASTLE_MAX; i++)
        {
            _fieldMap.CastleList[i] = new Castle(i, CASTLE_HP, CASTLE_AT, CASTLE_DIFF);
        }
    }

    /// <summary>
    /// Returns 0 when the player won before time was up, 1 when the CPU did, -1 when time ran
    /// out. log.win is 0 for a player win, 1 for a CPU win and 2 for a draw.
    /// </summary>
    public int GamePlay(ref FieldMap _fieldMap)
    {
        // Entry 0 is the starting board.
        log.elementList.Add(new LogElement[] { GetLogElement(_fieldMap, PLAYER, string.Empty) });
        log.route.Add(new List<int[]>());
        int loser = -1;
        while (loser < 0 && _fieldMap.Timer.turn > 0)
        {
            // Both select before either performs, so a guard chosen this turn already counts.
            List<int[]> route = new List<int[]>();
            foreach (int side in TURN_ORDER)
            {
                if (_fieldMap.UnitList[side].IsDead) continue;
                List<int[]> selected = _fieldMap.UnitList[side].SelectTargetAction(_fieldMap);
                if (side == PLAYER) route = selected;
            }
            List<LogElement> turn = new List<LogElement>();
            foreach (int side in TURN_ORDER)
            {
                Act(_fieldMap, _fieldMap.UnitList[side]);
                turn.Add(GetLogElement(_fieldMap, side, _fieldMap.UnitList[side].GetCommandText()));
                loser = GetLoser(_fieldMap);
                if (loser >= 0) break;
            }
            log.elementList.Add(turn.ToArray());
            log.route.Add(route);
            if (loser < 0) _fieldMap.Timer.turn--;
        }
        // The replay draws the last entry as the final state, from its element [1].
        log.elementList.Add(new LogElement[]
        {
            GetLogElement(_fieldMap, CPU, _fieldMap.UnitList[CPU].GetCommandText()),
            GetLogElement(_fieldMap, PLAYER, _fieldMap.UnitList[PLAYER].GetCommandText()),
        });
        if (loser >= 0)
        {
            log.win = (loser + 1) % 2;
            return log.win;
        }
        log.win = JudgeTimeUp(_fieldMap);
        return -1;
    }

    /// <summary>
    /// A unit that is down counts its down turns and gets up at 0; any other performs its action,
    /// after which a unit at hp 0 goes down and loses a life.
    /// </summary>
    void Act(FieldMap _fieldMap, Unit _unit)
    {
        if (_unit.IsDead)
        {
            _unit.downCount--;
            if (_unit.downCount <= 0) _unit.GetUp();
            return;
        }
        _unit.PerformAction();
        foreach (Unit unit in _fieldMap.UnitList)
        {
            if (unit.hp > 0 || unit.IsDead) continue;
            unit.IsDead = true;
            unit.life--;
        }
    }

    /// <summary>
    /// The side whose castle hp or life has reached 0, else -1.
    /// </summary>
    int GetLoser(FieldMap _fieldMap)
    {
        for (int i = 0; i < UNIT_MAX; i++)
        {
            if (_fieldMap.CastleList[i].hp <= 0 || _fieldMap.UnitList[i].life <= 0) return i;
        }
        return -1;
    }

    /// <summary>
    /// Time up is judged as "城のHP>LIFE": more castle hp wins, else more life, else a draw.
    /// </summary>
    int JudgeTimeUp(FieldMap _fieldMap)
    {
        int compare = _fieldMap.CastleList[PLAYER].hp.CompareTo(_fieldMap.CastleList[CPU].hp);
        if (compare == 0) compare = _fieldMap.UnitList[PLAYER].life.CompareTo(_fieldMap.UnitList[CPU].life);
        if (compare > 0) return PLAYER;
        if (compare < 0) return CPU;
        return DRAW;
    }

    /// <summary>
    /// Both sides' figures as they now stand, in fresh arrays.
    /// </summary>
    LogElement GetLogElement(FieldMap _fieldMap, int _side, string _command)
    {
        Unit[] units = _fieldMap.UnitList;
        return new LogElement(_fieldMap.Timer.turn,
            Array.ConvertAll(units, _unit => _unit.life),
            Array.ConvertAll(units, _unit => _unit.hp),
            Array.ConvertAll(units, _unit => _unit.mp),
            Array.ConvertAll(units, _unit => _unit.at),
            Array.ConvertAll(_fieldMap.CastleList, _castle => _castle.hp),
            _side, _command);
    }
}
