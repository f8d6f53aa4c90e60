/*
 * Each test plays a whole battle through Fight, a player program built on an AI grid against a CPU
 * program, and checks the LogController it leaves. In the log, elementList holds a start entry,
 * one entry per turn and an end entry, and in these tests each turn lists the CPU's LogElement
 * before the player's. route holds the cells the player's program walked: an empty list for the
 * start, then one list per turn. GamePlay returns 0 or 1 when a side wins outright and -1 at
 * time-up, where win names the winner, or 2 for a draw.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The battle rules, through BattleController with programs built from AI, IfBlock and ActionBlock
/// and the CPU programs of CPUDataBase.
/// </summary>
public class BattleControllerTests
{
    const int ATTACK_CASTLE_MAN = 0;
    const int ATTACK_MAN = 1;

    /// <summary>
    /// Each tuple sets the block at Getlinear(line, row). A later tuple for the same cell wins, and
    /// cells not named keep what a new AI holds.
    /// </summary>
    static string Program(params (int line, int row, BlockBase block)[] _blocks)
    {
        AI ai = new AI();
        foreach (var (line, row, block) in _blocks)
        {
            ai.blockList[ai.Getlinear(line, row)] = block;
        }
        return ai.GetJson();
    }

    // From a CPUDataBase of its own, as other tests change the shared one.
    static string Cpu(int _id)
    {
        // cpuList is read straight after AddComponent, which in the engine stub awakens the
        // component at once because a new object is active.
        return new UnityEngine.GameObject("CPUDataBase").AddComponent<CPUDataBase>().cpuList[_id];
    }

    static LogController Fight(string _player, string _cpu, out int _result)
    {
        BattleController battleController = new BattleController();
        FieldMap fieldMap = null;
        battleController.SettingFieldMap(ref fieldMap, _player, _cpu);
        _result = battleController.GamePlay(ref fieldMap);
        return battleController.log;
    }

    /// <summary>
    /// The routes asserted below show which step each array gives. The first is the step when the
    /// conditions hold: on to the next row of the same line. The second is the step to the next
    /// line when they fail.
    /// </summary>
    static IfBlock If(string _target, params string[] _conditions)
    {
        return new IfBlock(_target, _conditions.ToList(), new int[] { 0, 1 }, new int[] { 1, 0 });
    }

    [Fact]
    public void GuardChosenThisTurnSoftensTheAttackTheCpuMakesFirst()
    {
        LogController log = Fight(Program((0, 0, new ActionBlock("self", "guard"))), Cpu(ATTACK_MAN), out _);

        LogElement cpuAttack = log.elementList[1][0];
        Assert.Equal(1, cpuAttack.playerID);
        Assert.Equal("敵兵:攻撃", cpuAttack.command);
        // An unguarded hit takes 20 hp. Guard chosen this turn cuts the CPU's first attack to 2,
        // so hp goes from 100 to 98.
        Assert.Equal(98, cpuAttack.unitHp[0]);
        Assert.Equal("防御", log.elementList[1][1].command);
    }

    [Fact]
    public void UnitAtZeroHpGoesDownSitsOutAndGetsUpWithFullHp()
    {
        LogController log = Fight(new AI().GetJson(), Cpu(ATTACK_MAN), out _);

        // The fifth attack downs the player's unit in the CPU's slot of turn 5.
        Assert.Equal(new int[] { 0, 2 }, new int[] { log.elementList[5][0].unitHp[0], log.elementList[5][0].life[0] });
        // Five hits of 20 take hp from 100 to 0 and life from 3 to 2 in turn 5. The CPU's hits in
        // turns 6 and 7 then take the castle to 400 - 40 = 360.
        Assert.Equal("戦闘不能", log.elementList[5][1].command);
        // While it is down the CPU's attacks go to the castle.
        Assert.Equal(360, log.elementList[7][0].castleHp[0]);
        Assert.Equal("戦闘不能", log.elementList[6][1].command);
        Assert.Equal(100, log.elementList[7][1].unitHp[0]);
        Assert.Equal("待機", log.elementList[7][1].command);
        Assert.Equal(80, log.elementList[8][0].unitHp[0]);
    }

    [Fact]
    public void CastleAtZeroOrLifeAtZeroEndsTheBattleForTheRightSide()
    {
        LogController castle = Fight(new AI().GetJson(), Cpu(ATTACK_CASTLE_MAN), out int castleResult);
        // Twenty castle attacks of 20 take the player's castle from 400 to 0 in turn 20.
        Assert.Equal(1, castleResult);
        Assert.Equal(1, castle.win);
        // The CPU wins in its own slot of turn 20: the player does not act.
        LogElement[] lastTurn = castle.elementList[castle.elementList.Count - 2];
        // The last entry is the end, so Count - 2 is turn 20.
        Assert.Equal(new int[] { 1 }, lastTurn.Select(_element => _element.playerID));
        Assert.Equal(0, lastTurn[0].castleHp[0]);

        LogController life = Fight(Program((0, 0, new ActionBlock("enemy_soldier", "attack"))), new AI().GetJson(), out int lifeResult);
        // The empty CPU program only waits, so the player's attacks take all three CPU lives while
        // both castles stay at 400.
        Assert.Equal(0, lifeResult);
        Assert.Equal(0, life.win);
        LogElement end = life.elementList.Last()[1];
        Assert.Equal(new int[] { 3, 0 }, end.life);
        Assert.Equal(new int[] { 400, 400 }, end.castleHp);
    }

    [Fact]
    public void ConditionsOnAWaitingUnitOrTheTimerAndASoldierAgainstACastleDecide()
    {
        // The empty CPU program waits with no target.
        string previousWait = Program(
            (0, 0, If("enemy_soldier", "action", "previous", "enemy", "wait")),
            (0, 1, new ActionBlock("self", "guard")),
            (1, 0, new ActionBlock("enemy_castle", "attack")));
        Assert.Equal("敵城:攻撃", Fight(previousWait, new AI().GetJson(), out _).elementList[1][1].command);

        string soldierBelowCastle = Program(
            (0, 0, If("self", "hp", "castle", "<", "enemy_castle")),
            (0, 1, new ActionBlock("enemy_castle", "attack")),
            (1, 0, new ActionBlock("self", "guard")));
        // The soldier's 100 hp is below the enemy castle's 400, so the walk goes on to (0,1).
        Assert.Equal("敵城:攻撃", Fight(soldierBelowCastle, new AI().GetJson(), out _).elementList[1][1].command);

        // A walk that leaves the grid after a timer condition waits.
        AI timerRow = new AI();
        for (int row = 0; row < 5; row++)
        {
            timerRow.SetIfBlock(0, row, If("timer", "turn", "min_max", "0", "100"));
        }
        LogController log = Fight(timerRow.GetJson(), new AI().GetJson(), out _);
        Assert.Equal("待機", log.elementList[1][1].command);
    }

    [Fact]
    public void TimeUpIsJudgedByCastleHpThenLifeThenDraw()
    {
        string guardWhenAhead = Program(
            (0, 0, If("my_castle", "hp", "castle", ">", "enemy_castle")),
            (0, 1, new ActionBlock("self", "guard")),
            (1, 0, new ActionBlock("enemy_castle", "attack")));
        LogController castle = Fight(guardWhenAhead, Cpu(ATTACK_MAN), out int castleResult);
        // Turn 1 finds the castles equal, so the player attacks and the CPU castle drops from 400
        // to 380. From then on the player is ahead and guards.
        Assert.Equal(-1, castleResult);
        Assert.Equal(0, castle.win);
        Assert.Equal(new int[] { 400, 380 }, castle.elementList.Last()[1].castleHp);

        // Attacks only in the first half: two downs, no castle damage.
        string firstHalf = Program(
            (0, 0, If("timer", "turn", "min_max", "50", "100")),
            (0, 1, new ActionBlock("enemy_soldier", "attack")));
        LogController life = Fight(firstHalf, new AI().GetJson(), out int lifeResult);
        // The castles stay level at 400, so life decides: 3 against the CPU's 1.
        Assert.Equal(-1, lifeResult);
        Assert.Equal(0, life.win);
        Assert.Equal(new int[] { 3, 1 }, life.elementList.Last()[1].life);

        LogController draw = Fight(new AI().GetJson(), new AI().GetJson(), out int drawResult);
        Assert.Equal(-1, drawResult);
        Assert.Equal(2, draw.win);
    }

    [Fact]
    public void LogHoldsTheStartATurnEachAndTheEndWithTheRoutesBeside()
    {
        string attackCastle = Program(
            (0, 0, If("my_castle", "hp", "castle", "==", "enemy_castle")),
            (0, 1, new ActionBlock("enemy_castle", "attack")),
            (1, 0, new ActionBlock("enemy_castle", "attack")));
        LogController log = Fight(attackCastle, new AI().GetJson(), out int result);

        // Start, twenty turns, end.
        Assert.Equal(0, result);
        Assert.Equal(22, log.elementList.Count);
        LogElement start = Assert.Single(log.elementList[0]);
        // Turn counts run down from the start's 30, so turn i records 31 - i.
        Assert.Equal((0, string.Empty, 30), (start.playerID, start.command, start.turn));
        for (int i = 1; i <= 20; i++)
        {
            Assert.Equal(new int[] { 1, 0 }, log.elementList[i].Select(_element => _element.playerID));
            Assert.Equal(31 - i, log.elementList[i][0].turn);
        }
        Assert.Equal("敵城:攻撃", log.elementList[1][1].command);
        Assert.Equal(new int[] { 1, 0 }, log.elementList[21].Select(_element => _element.playerID));
        // Twenty attacks of 20 empty the CPU castle in the player's slot of turn 20, so the end
        // entry lists both sides.
        Assert.Equal(0, log.elementList[21][1].castleHp[1]);

        Assert.Equal(21, log.route.Count);
        Assert.Empty(log.route[0]);
        // Turn 1 finds the castles equal and goes on to (0,1). After that attack they differ, so
        // turn 2 goes to (1,0).
        Assert.Equal(new List<int[]> { new int[] { 0, 0 }, new int[] { 0, 1 } }, log.route[1]);
        Assert.Equal(new List<int[]> { new int[] { 0, 0 }, new int[] { 1, 0 } }, log.route[2]);
    }
}
