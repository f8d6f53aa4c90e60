/*
 * Each test drives the Battle scene through the Game helper: it opens a battle from Main by button
 * name, steps frames, and reads the texts and lines the scene shows. The replay's final texts are
 * checked against a BattleController run of the same programs. The speed buttons are checked
 * against Time.timeScale, the tutorial and help battles against User's saved state, and the
 * program panel against its cells' Image colours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Battle scene: the replay, its speed controls, the tutorial's battle, help mode and the
/// program panel.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// This is the colour the program panel gives cells on the latest route, as the assertions
    /// below compare.
    /// </summary>
    static readonly Color YELLOW = new Color(1f, 1f, 0.78431374f, 1f);

    // Every line shown on the way to the result, at x8.
    static HashSet<string> WatchToResult()
    {
        HashSet<string> seen = new HashSet<string>();
        Game.Click("Speed2Button");
        Game.FramesUntil(() =>
        {
            // The predicate runs once per frame, so a line shown on any frame lands in the set,
            // not only the last frame's lines.
            seen.UnionWith(Game.Show());
            return Game.Shows("button RestartButton: もう一度");
        });
        return seen;
    }

    static Image Cell(int _line, int _row)
    {
        // This assumes the panel's containers come in line order, five cells to a line, so cell
        // (1,0) is index 5.
        return Game.Find<AIRoutePanelController>("aiRoutePanelController")
            .GetComponentsInChildren<CommandButtonContainerController>()[_line * 5 + _row].commandButton.GetComponent<Image>();
    }

    [Fact]
    public void StageBattleIsReplayedToItsResultAndRecordsTheClear()
    {
        Game.ToMain();
        AI program = Game.OneAction("enemy", "attack");
        Game.SaveProgram(program);
        Game.Click("QuestButton#0");
        HashSet<string> seen = WatchToResult();

        // The replay ends on the battle's final state.
        BattleController battleController = new BattleController();
        FieldMap fieldMap = null;
        // A fresh run of the same program against the program held by CPUDataBase gives the state
        // the replay must end on.
        battleController.SettingFieldMap(ref fieldMap, program.GetJson(), CPUDataBase.GetInstance().ai_string);
        battleController.GamePlay(ref fieldMap);
        LogElement end = battleController.log.elementList.Last()[1];
        Assert.Equal(end.unitHp[0] + "/100", Game.Text("HPText[0]"));
        Assert.Equal(end.castleHp[0] + "/400", Game.Text("CastleHPText[0]"));
        Assert.Equal(end.life[1].ToString(), Game.Text("LifeTextList[1]"));
        Assert.Equal(end.unitAt[0].ToString(), Game.Text("ATText[0]"));
        Assert.Equal("青:勝利", Game.Text("ResultText"));
        // Winning quest 0 records stage 0 as cleared.
        Assert.True(User.GetInstance().GetStageClearList()[0]);

        // On the way: the commands, a down with its get-up count, and the route on the panel.
        Assert.Contains("text CommandTextList[0]: 敵兵:攻撃", seen);
        Assert.Contains("text CommandTextList[1]: 敵城:攻撃", seen);
        Assert.Contains("text CommandTextList[1]: 戦闘不能", seen);
        Assert.Contains("text GetUpCountText[1]: 3", seen);
        Assert.Contains("text LifeTextList[1]: 2", seen);
        Assert.Equal(YELLOW, Cell(0, 0).color);
    }

    [Fact]
    public void SpeedButtonsSetTheTimeScaleAndRestartReplaysANewBattle()
    {
        Game.ToMain();
        Game.Click("QuestButton#1");
        Game.Click("PauseButton");
        Assert.Equal(0f, Time.timeScale);
        // Pause set the time scale to 0, so these 300 frames leave the turn counter at its start
        // value of 30.
        Game.Frames(300);
        Assert.Equal("30", Game.Text("TurnText"));
        Game.Click("NormalSpeedButton");
        // Normal speed is a time scale of 2, not 1.
        Assert.Equal(2f, Time.timeScale);

        WatchToResult();
        Game.Click("RestartButton");
        Assert.False(Game.Shows("button RestartButton: もう一度"));
        // Restart hides the result buttons and starts a new replay from turn 30, which then
        // advances.
        Assert.Equal("30", Game.Text("TurnText"));
        Game.Frames(300);
        Assert.NotEqual("30", Game.Text("TurnText"));

        Game.Click("Speed2Button");
        Game.Click("GoToAIBuildButton");
        Assert.Equal("Craft", Engine.SceneName);
        // Leaving for Craft at x8 puts the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TutorialBattleHidesTheExitsUntilItsResultAndBackFinishesTheTutorial()
    {
        Game.Launch();
        Game.SaveProgram(Game.OneAction("enemy_castle", "attack"));
        Game.Load("Main");
        Game.Click("TutorialBattleButton");
        Assert.False(Game.Shows("button BackButton: 戻る"));
        Assert.False(Game.Shows("button GoToAIBuildButton: AI作成"));
        Assert.Equal(string.Empty, Game.Text("CPUName"));

        WatchToResult();
        Assert.Equal("青:勝利", Game.Text("ResultText"));
        // After the result the tutorial panel is open. Back from it returns to Main with the
        // tutorial marked complete.
        Assert.True(Game.Find<Transform>("TutorialPanel").gameObject.activeInHierarchy);
        Game.Click("BackButton");
        Assert.Equal("Main", Engine.SceneName);
        Assert.True(User.GetInstance().IsCompleteTutorial());
        Assert.True(Game.Shows("button CraftButton: AI作成"));
    }

    [Fact]
    public void HelpBattleFightsAnEmptyProgramThenItsGuideLeadsToCraftOrBack()
    {
        Game.ToMain();
        Game.SaveProgram(Game.OneAction("enemy_castle", "attack"));
        User.GetInstance().SetOneAIClearCount(3);
        Game.Click("HelpBattleButton");
        Game.Click("BattleButton[3]");
        Game.FramesUntil(() => Game.Text("CommandTextList[0]") != string.Empty);
        // The help battle's player program is empty, so the first command shown is a wait and the
        // command button has no label.
        Assert.Equal("待機", Game.Text("CommandTextList[0]"));
        Assert.Equal(string.Empty, Game.Find<CommandButtonView>("commandButton").GetComponentInChildren<Text>().text);

        // The guide text is advanced until its skip button appears. Skipping returns to Main and
        // ends help mode.
        Game.PressTextUntil(() => Game.Shows("button SkipButton: スキップ"));
        Game.Click("SkipButton");
        Assert.Equal("Main", Engine.SceneName);
        Assert.False(User.HelpBattleMode);

        Game.Click("HelpBattleButton");
        Game.Click("BattleButton[3]");
        Game.PressTextUntil(() => Game.Shows("button CraftButton: AIを作る"));
        Game.Click("CraftButton");
        Assert.Equal("Craft", Engine.SceneName);
        // Choosing Craft instead saves the guide's program under AI_DATA, replacing the one-action
        // program saved above, with a time condition at (0,0) and an attack at (0,1).
        AI saved = new AI(PlayerPrefs.GetString("AI_DATA", null));
        Assert.Equal("時間\n0-50%", saved.GetBlockList(0, 0).GetLabel());
        Assert.Equal("攻撃", saved.GetBlockList(0, 1).GetLabel());
    }

    [Fact]
    public void ProgramPanelShowsTheCellsAndMarksOnlyTheLatestRoute()
    {
        Game.ToMain();
        AI ai = new AI();
        ai.SetIfBlock(0, 0, new IfBlock("my_castle", new List<string> { "hp", "castle", ">", "enemy_castle" }, new int[] { 0, 1 }, new int[] { 1, 0 }));
        ai.SetActionBlock(0, 1, new ActionBlock("self", "guard"));
        Game.SaveProgram(ai);
        Game.Click("QuestButton#0");

        AIRoutePanelController panel = Game.Find<AIRoutePanelController>("aiRoutePanelController");
        CommandButtonView[] labels = panel.GetComponentsInChildren<CommandButtonView>();
        Assert.Equal(new string[] { "城HP\n優勢", "防御", "" }, new string[] { Label(labels[0]), Label(labels[1]), Label(labels[5]) });
        Color red = Cell(0, 0).color;
        Color blue = Cell(0, 1).color;
        // Before any route is drawn, an empty cell is white, and the condition cell and the action
        // cell have different colours.
        Assert.Equal(new Color(1f, 1f, 1f, 1f), Cell(1, 0).color);
        Assert.NotEqual(red, blue);

        panel.ViewDraw(new List<int[]> { new int[] { 0, 0 }, new int[] { 0, 1 } });
        Assert.Equal(new Color[] { YELLOW, YELLOW }, new Color[] { Cell(0, 0).color, Cell(0, 1).color });
        // A step off the grid is not drawn.
        panel.ViewDraw(new List<int[]> { new int[] { 0, 0 }, new int[] { 1, 0 }, new int[] { 4, 0 } });
        // The second call takes the mark off (0,1), which is not on the new route, and gives it
        // back its own colour.
        Assert.Equal(new Color[] { YELLOW, blue, YELLOW }, new Color[] { Cell(0, 0).color, Cell(0, 1).color, Cell(1, 0).color });
    }

    /// <summary>
    /// This is the text of the first Text component under the cell's view.
    /// </summary>
    static string Label(CommandButtonView _view)
    {
        return _view.GetComponentInChildren<Text>().text;
    }
}
