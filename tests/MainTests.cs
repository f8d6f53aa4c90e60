/*
 * Checks the Main scene after ToMain's fresh launch with the tutorial skipped. The tests cover
 * which buttons show, which scene and stage a click loads, and what the quick run and the test
 * build's data reset write. Several tests change the User or CPUDataBase singletons first, because
 * the scene reads them when the button is clicked.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The Main scene: stage buttons, review, the practice panel, the quick run and the test build's
/// buttons.
/// </summary>
public class MainTests
{
    [Fact]
    public void StageButtonsAreNamedForEachCpuAndLoadItsBattle()
    {
        Game.ToMain();
        string[] names = CPUDataBase.GetInstance().cpuNameList.ToArray();
        // Checks one stage button for each CPU name, with button i named cpuNameList[i].
        for (int i = 0; i < names.Length; i++)
        {
            Assert.True(Game.Shows("button QuestButton#" + i + ": " + names[i]));
        }

        Game.Click("QuestButton#3");
        Assert.Equal("Battle", Engine.SceneName);
        // The clicked button's index becomes currentID.
        Assert.Equal(3, CPUDataBase.GetInstance().currentID);
        Assert.Equal("びっくりマン", Game.Text("CPUName"));
    }

    [Fact]
    public void ReviewWritesTheStoreAddress()
    {
        Game.ToMain();
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // The click reports the store link through Console, so the output is captured; the finally
        // restores the console even if the click's assertion fails.
        Console.SetOut(output);
        try
        {
            Game.Click("ReviewButton");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.StartsWith("OpenURL: market://details?id=", output.ToString());
    }

    [Fact]
    public void PracticePanelUnlocksWithTheClearCountAndStartsAHelpBattle()
    {
        Game.ToMain();
        // Clear counts 0 to 3 unlock 1, 2, 4 and 5 practice battles; the panel hides the stage
        // buttons until Close.
        int[] shown = { 1, 2, 4, 5 };
        for (int count = 0; count < shown.Length; count++)
        {
            User.GetInstance().SetOneAIClearCount(count);
            Game.Click("HelpBattleButton");
            Assert.Equal(shown[count], Game.Show().Count(_line => _line.StartsWith("button BattleButton[")));
            Assert.False(Game.Shows("button QuestButton#0: 攻城マン"));
            Game.Click("CloseButton");
            Assert.True(Game.Shows("button QuestButton#0: 攻城マン"));
        }

        Game.Click("HelpBattleButton");
        Game.Click("BattleButton[4]");
        Assert.Equal("Battle", Engine.SceneName);
        // The practice battle runs in help mode, with currentID set to the button's index.
        Assert.True(User.HelpBattleMode);
        Assert.Equal(4, CPUDataBase.GetInstance().currentID);
    }

    [Fact]
    public void QuickRunMarksEachStageAndKeepsTheBestCount()
    {
        Game.ToMain();
        Game.SaveProgram(Game.OneAction("enemy", "attack"));
        Game.Click("HighSpeedBattleModeButton");

        // Attacking the enemy beats only the castle attacker before time is up.
        Assert.True(Game.Shows("text clearText: クリア"));
        // One clear and four not-clear marks, and the saved clear count is 1.
        Assert.Equal(4, Game.Show().Count(_line => _line.StartsWith("text notClearText#")));
        Assert.Equal(1, User.GetInstance().GetOneAIClearCount());
        Assert.Equal("一度に1体倒す", Game.Text("clearCount"));
    }

    [Fact]
    public void QuickRunWinningEveryMatchShowsTheCompletePanel()
    {
        Game.ToMain();
        Game.SaveProgram(Game.OneAction("enemy_castle", "attack"));
        // CPUs that only wait: the mirror's name is changed so that it stops copying the player.
        CPUDataBase cpu = CPUDataBase.GetInstance();
        for (int i = 0; i < cpu.cpuList.Count; i++)
        {
            cpu.cpuList[i] = new AI().GetJson();
        }
        cpu.cpuNameList[4] = "待機マン";
        // From a count of 4, winning every match keeps it at 4 and shows the complete panel.
        User.GetInstance().SetOneAIClearCount(4);

        Game.Click("HighSpeedBattleModeButton");
        Assert.True(Game.Shows("button CompletePanelCloseButton: 閉じる"));
        Assert.Equal(4, User.GetInstance().GetOneAIClearCount());
        Game.Click("CompletePanelCloseButton");
        Assert.False(Game.Shows("button CompletePanelCloseButton: 閉じる"));
    }

    [Fact]
    public void TestBuildDataResetDeletesTheSavedPrograms()
    {
        Game.ToMain(true);
        Game.SaveProgram(Game.OneAction("enemy", "attack"));
        // A player key and a stage key are both set, so the reset is seen to remove each.
        PlayerPrefs.SetString("AI_DATA_CPU1", new AI().GetJson());

        Game.Click("DataResetButton");
        Assert.Null(PlayerPrefs.GetString("AI_DATA", null));
        Assert.Null(PlayerPrefs.GetString("AI_DATA_CPU1", null));
    }
}
