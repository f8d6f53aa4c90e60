/*
 * Drives the Craft scene by typed clicks, then checks the lines the shell's "show" lists, the grid
 * cells' images and the program that Back writes to PlayerPrefs. Most tests start from ToCraft,
 * which begins a fresh launch on its own PlayerPrefs file, so a grid left by one test never
 * reaches the next. Container maps a line and row to one of the grid's cells, and CellColor and
 * Arrows read that cell's image state. Saved rebuilds the program stored under "AI_DATA", so a
 * test can compare the grid with what was kept after leaving the scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Craft scene: the tutorial's and the help's guided craft, editing a program and the test
/// build's enemy-program mode.
/// </summary>
public class CraftTests
{
    /// <summary>
    /// Colour of an empty cell: a deleted cell must return to it, and a condition cell must differ
    /// from it.
    /// </summary>
    static readonly Color WHITE = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Indexes every container under BlockTablePanel as lines of five. (0,1) gives index 1 and
    /// (1,0) gives 5, the same numbers the tests click as commandButton#1 and commandButton#5.
    /// </summary>
    static CommandButtonContainerController Container(int _line, int _row)
    {
        return Game.Find<Transform>("BlockTablePanel").GetComponentsInChildren<CommandButtonContainerController>()[_line * 5 + _row];
    }

    static Color CellColor(int _line, int _row)
    {
        // The colour on the cell's button image, which the tests compare between action, condition
        // and empty cells.
        return Container(_line, _row).commandButton.GetComponent<Image>().color;
    }

    // The arrow positions whose images the cell shows.
    static int[] Arrows(int _line, int _row)
    {
        // Checks the eight arrow images in order and keeps the indexes of the enabled ones, so a
        // cell with no arrows gives an empty array.
        return Enumerable.Range(0, 8).Where(_i => Container(_line, _row).ArrowImageList[_i].enabled).ToArray();
    }

    static AI Saved()
    {
        // Reads the key Back writes for the player's program; the enemy program mode test reads
        // its own key instead.
        return new AI(PlayerPrefs.GetString("AI_DATA", null));
    }

    static void ToCraft(int _clearCount)
    {
        Game.ToMain();
        // The clear count is set on Main before the click, because Craft builds its choices from
        // it: three actions at count 0, five at count 3.
        User.GetInstance().SetOneAIClearCount(_clearCount);
        Game.Click("CraftButton");
    }

    [Fact]
    public void TutorialCraftGuidesToTheCastleAttackAndBackSavesIt()
    {
        // Launch rather than ToMain, so the tutorial is unfinished and Start goes into it.
        Game.Launch();
        Game.Click("StartButton");
        Game.PressTextUntil(() => Game.Shows("button GoToCraftButton: AIを作る"));
        Game.Click("GoToCraftButton");
        // Back stays hidden during the guided craft and appears only once the guided block is
        // placed, which the Back click further down depends on.
        Assert.False(Game.Shows("button BackButton: 戻る"));
        Image pointer = Game.Find<Image>("clickImage");
        Assert.False(pointer.gameObject.activeInHierarchy);

        // Until the text ends the grid ignores clicks; then the pointer shows cell (0,0).
        Game.Click("commandButton#0");
        Assert.False(Game.Shows("button ActionButton: 敵城 攻撃 10"));
        Game.PressTextUntil(() => pointer.gameObject.activeInHierarchy);
        // The pointer's local position over cell (0,0).
        Assert.Equal(new Vector3(-250f, 225f, 0), pointer.transform.localPosition);

        Game.Click("commandButton#0");
        // Only one action is offered and conditions are hidden, so the guided panel allows just
        // the castle attack.
        Assert.Single(Game.Show(), _line => _line.StartsWith("button ActionButton"));
        Assert.False(Game.Shows("button IfSelectButton: 条件"));
        Game.Click("ActionButton");
        Assert.True(Game.Shows("button commandButton#0: 敵城 攻撃"));
        Game.Click("BackButton");
        Assert.Equal("Main", Engine.SceneName);
        // The saved label puts target and action on two lines, where the shown button text has a
        // space.
        Assert.Equal("敵城\n攻撃", Saved().GetBlockList(0, 0).GetLabel());
    }

    [Fact]
    public void PlacedBlocksAreLabelledAndColouredAndBackSavesTheProgramForTheNextBattle()
    {
        ToCraft(0);
        // An empty cell opens the command panel.
        Game.Click("commandButton#0");
        // At clear count 0, ActionButton#2 is the castle attack; its colour is kept to compare
        // with the condition cell below.
        Game.Click("ActionButton#2");
        Assert.True(Game.Shows("button commandButton#0: 敵城 攻撃"));
        Color blue = CellColor(0, 0);

        // A filled cell opens the setting panel.
        Game.Click("commandButton#0");
        Assert.True(Game.Shows("button DeleteButton: 削除"));
        // An action cell's setting panel offers Delete but no parameter button.
        Assert.False(Game.Shows("button ParamSettingButton: パラメータ"));
        Game.Click("CloseButton");

        // A min-max condition opens the parameter panel; Decide writes the range.
        Game.Click("commandButton#1");
        Game.Click("IfSelectButton");
        Game.Click("ConditionButton#2");
        Assert.Equal(new string[] { "HP", "≤50%", "0%≤" }, new string[] { Game.Text("tConter"), Game.Text("tMaxValue"), Game.Text("tMinValue") });
        // Each press moves a bound by 10 points: one on the max takes 50% to 60%, two on the min
        // take 0% to 20%, giving the shown 20-60%.
        Game.Click("MaxUpButton");
        Game.Click("MinUpButton");
        Game.Click("MinUpButton");
        Game.Click("DecideButton");
        Assert.True(Game.Shows("button commandButton#1: HP 20-60%"));
        // A condition cell's colour differs from both the action colour and white.
        Assert.NotEqual(blue, CellColor(0, 1));
        Assert.NotEqual(WHITE, CellColor(0, 1));

        Game.Click("BackButton");
        Assert.Equal("Main", Engine.SceneName);
        AI saved = Saved();
        Assert.Equal("HP\n20-60%", saved.GetBlockList(0, 1).GetLabel());
        // A battle on stage 2 runs the saved program: the first command text is the castle attack
        // from (0,0), which shows the battle read what Back saved.
        Game.Click("QuestButton#2");
        Game.Click("Speed2Button");
        Game.FramesUntil(() => Game.Text("CommandTextList[0]") != string.Empty);
        Assert.Equal("敵城:攻撃", Game.Text("CommandTextList[0]"));
    }

    [Fact]
    public void ArrowPanelSetsTheDirectionsAndDeleteEmptiesTheCell()
    {
        ToCraft(0);
        Game.Click("commandButton#0");
        Game.Click("IfSelectButton");
        Game.Click("ConditionButton#0");
        // A new condition at (0,0) shows arrows 2 and 4. After the true arrow is moved to ↘ they
        // become 3 and 4, so 2 is right, 3 is down-right and 4 stays as the down false arrow.
        Assert.Equal(new int[] { 2, 4 }, Arrows(0, 0));

        // At (0,0) the true arrow can go right or down-right: down is the false arrow.
        Game.Click("commandButton#0");
        Game.Click("ArrowSettingButton");
        string[] choices = Game.Show().Where(_line => _line.StartsWith("button TrueArrow")).ToArray();
        Assert.Equal(new string[] { "button TrueArrow#0: →", "button TrueArrow#1: ↘" }, choices);
        Game.Click("TrueArrow#1");
        Game.Click("DecideButton");
        Assert.Equal(new int[] { 3, 4 }, Arrows(0, 0));
        Game.Click("BackButton");
        // The saved true arrow for ↘ is {1, 1}.
        Assert.Equal(new int[] { 1, 1 }, ((IfBlock)Saved().GetBlockList(0, 0)).trueArrow);

        // Reopening Craft rebuilds the arrows from the saved program, giving the same {3, 4}.
        Game.Click("CraftButton");
        Assert.Equal(new int[] { 3, 4 }, Arrows(0, 0));
        Game.Click("commandButton#0");
        // Delete clears the arrows, the colour and the label together.
        Game.Click("DeleteButton");
        Assert.Empty(Arrows(0, 0));
        Assert.Equal(WHITE, CellColor(0, 0));
        Assert.True(Game.Shows("button commandButton#0: "));
    }

    [Fact]
    public void DecidingAConditionWhoseFalseArrowIsUnsetSetsItAgain()
    {
        ToCraft(0);
        // A block below that points up leaves (0,0) no false arrow.
        Game.Click("commandButton#5");
        Game.Click("IfSelectButton");
        Game.Click("ConditionButton#0");
        Game.Click("commandButton#5");
        Game.Click("ArrowSettingButton");
        // From (1,0), TrueArrow#0 is the upward true arrow that takes away the false arrow of
        // (0,0).
        Game.Click("TrueArrow#0");
        Game.Click("DecideButton");
        Game.Click("commandButton#0");
        Game.Click("IfSelectButton");
        Game.Click("ConditionButton#2");
        Game.Click("DecideButton");
        // Only arrow 2, the true arrow to the right, is shown; the down slot 4 stays empty.
        Assert.Equal(new int[] { 2 }, Arrows(0, 0));

        Game.Click("commandButton#5");
        Game.Click("DeleteButton");
        // With (1,0) emptied, deciding the parameter panel again recomputes the missing false
        // arrow and brings back 4.
        Game.Click("commandButton#0");
        Game.Click("ParamSettingButton");
        Game.Click("DecideButton");
        Assert.Equal(new int[] { 2, 4 }, Arrows(0, 0));
    }

    [Fact]
    public void ChoicesGrowWithTheClearCountAndDetailModeExplainsInsteadOfPlacing()
    {
        ToCraft(0);
        Game.Click("commandButton#0");
        // At clear count 0, three actions and three conditions are offered.
        Assert.Equal(3, Game.Show().Count(_line => _line.StartsWith("button ActionButton")));
        Game.Click("IfSelectButton");
        Assert.Equal(3, Game.Show().Count(_line => _line.StartsWith("button ConditionButton")));

        // A fresh launch at clear count 3 offers five actions.
        ToCraft(3);
        Game.Click("commandButton#0");
        Assert.Equal(5, Game.Show().Count(_line => _line.StartsWith("button ActionButton")));
        Game.Click("TeachModeButton");
        Assert.True(Game.Shows("button TeachModeButton: 詳細モード中"));
        Assert.False(Game.Shows("button CloseButton: 閉じる"));
        // In detail mode a choice writes its explanation into commandText and leaves the cell
        // empty.
        Game.Click("ActionButton#3");
        Assert.Equal("・ダメージを90%下げる\n・兵士を攻撃してくる敵に効果的", Game.Text("commandText"));
        Assert.True(Game.Shows("button commandButton#0: "));
        Game.Click("IfSelectButton");
        // At count 3 in detail mode, fourteen conditions are listed.
        Assert.Equal(14, Game.Show().Count(_line => _line.StartsWith("button ConditionButton")));
    }

    [Fact]
    public void MoveModeMovesABlockToAFreeNeighbourAndResetEmptiesTheGrid()
    {
        ToCraft(0);
        Game.Click("commandButton#0");
        // ActionButton#0 places the plain attack, shown as "攻撃".
        Game.Click("ActionButton#0");
        Game.Click("commandButton#0");
        Game.Click("MoveModeButton");
        Assert.True(Game.Shows("button MoveModeButton: 移動モード中"));
        // Move mode turns the background black; leaving it turns it white again.
        Assert.Equal(Color.black, Game.Find<Image>("BackGroundPanel").color);
        // From the corner only right, down-right and down are offered.
        string[] moves = Game.Show().Where(_line => _line.StartsWith("button") && _line.EndsWith("Button: →") || _line.EndsWith("Button: ↘") || _line.EndsWith("Button: ↓")).ToArray();
        Assert.Equal(new string[] { "button RightButton: →", "button DownRightButton: ↘", "button DownButton: ↓" }, moves);
        Assert.False(Game.Shows("button LeftButton: ←"));

        // Moving right empties (0,0) and puts the block, label and all, in (0,1).
        Game.Click("RightButton");
        Assert.True(Game.Shows("button commandButton#0: "));
        Assert.True(Game.Shows("button commandButton#1: 攻撃"));
        Game.Click("MoveModeButton");
        Assert.Equal(Color.white, Game.Find<Image>("BackGroundPanel").color);

        Game.Click("ResetButton");
        // Reset empties all 20 cells, four lines of five.
        Assert.Equal(20, Game.Show().Count(_line => _line.StartsWith("button commandButton#") && _line.EndsWith(": ")));
    }

    [Fact]
    public void HelpCraftOpensOnTheStageLineAndTakesOnlyTheGuidedBlock()
    {
        Game.ToMain();
        Game.Click("HelpBattleButton");
        Game.Click("BattleButton[0]");
        Game.PressTextUntil(() => Game.Shows("button CraftButton: AIを作る"));
        Game.Click("CraftButton");
        // The stage's opening line stays until the first press.
        Assert.Equal("先に兵を倒しLIFEを0にするAIを作りましょう。", Game.Text("uiText"));
        Assert.False(Game.Shows("button BackButton: 戻る"));
        Game.PressTextUntil(() => Game.Find<Image>("clickImage").gameObject.activeInHierarchy);

        // Only the guided cell (0,0) opens a panel: a click on (0,1) shows no action choice.
        Game.Click("commandButton#1");
        Assert.False(Game.Shows("button ActionSelectButton: 行動"));
        Game.Click("commandButton#0");
        // ActionButton#1 is refused, so the cell stays empty and Back stays hidden; only
        // ActionButton#0, the plain attack, is taken, and then Back appears.
        Game.Click("ActionButton#1");
        Assert.True(Game.Shows("button commandButton#0: "));
        Assert.False(Game.Shows("button BackButton: 戻る"));
        Game.Click("ActionButton#0");
        Assert.True(Game.Shows("button commandButton#0: 攻撃"));
        Assert.True(Game.Shows("button BackButton: 戻る"));
    }

    [Fact]
    public void EnemyProgramModeEditsTheStagesProgramAndSavesItUnderItsIndex()
    {
        // ToMain(true) launches the test build, which shows the enemy program mode button.
        Game.ToMain(true);
        Game.Click("EnemyCraftModeButton");
        Assert.True(Game.Shows("button EnemyCraftModeButton: 敵AI作成モード中"));
        Assert.False(Game.Shows("button CraftButton: AI作成"));

        // In this mode a stage button opens Craft with that stage's program instead of a battle;
        // its (0,0) shows HP 0%.
        Game.Click("QuestButton#2");
        Assert.Equal("Craft", Engine.SceneName);
        Assert.True(Game.Shows("button commandButton#0: HP 0%"));
        Game.Click("commandButton#2");
        Game.Click("ActionButton#0");
        Game.Click("BackButton");
        // Back saves under "AI_DATA_CPU" plus the stage index, here 2, keeping both the stage's
        // block and the new attack at (0,2).
        AI saved = new AI(PlayerPrefs.GetString("AI_DATA_CPU2", null));
        Assert.Equal("HP\n0%", saved.GetBlockList(0, 0).GetLabel());
        Assert.Equal("攻撃", saved.GetBlockList(0, 2).GetLabel());
    }
}
