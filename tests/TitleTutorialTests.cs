using UnityEngine;

/// <summary>
/// The Title and Tutorial scenes, and the message box through the tutorial's text.
/// </summary>
public class TitleTutorialTests
{
    const string FIRST_SENTENCE = "戦闘は自動で行われ,敵が先攻で交互に行動します。";

    [Fact]
    public void StartGoesToTutorialUntilSavedCompleteAndSkipSavesIt()
    {
        Game.Launch();
        Game.Click("StartButton");
        Assert.Equal("Tutorial", Engine.SceneName);

        Game.Launch();
        Game.Click("SkipTutorialButton");
        Assert.Equal("Main", Engine.SceneName);
        Assert.True(User.GetInstance().IsCompleteTutorial());
        // The tutorial layout stays until Main's own skip.
        Assert.True(Game.Shows("button TutorialBattleButton: チュートリアル対戦"));
        Assert.False(Game.Shows("button CraftButton: AI作成"));
        Game.Click("SkipTutorialButton");
        Assert.True(Game.Shows("button CraftButton: AI作成"));

        Game.Relaunch();
        Game.Click("StartButton");
        Assert.Equal("Main", Engine.SceneName);
        Assert.True(Game.Shows("button CraftButton: AI作成"));
    }

    [Fact]
    public void TextButtonWalksTheExplanationThenRepeatReplaysIt()
    {
        Game.Launch();
        Game.Click("StartButton");
        Game.Frames(30);
        Assert.Equal(string.Empty, Game.Text("uiText"));

        // A sentence is revealed by time; a press while it is revealed shows it whole.
        Game.Click("TextButton");
        Game.Frames(15);
        string part = Game.Text("uiText");
        Assert.NotEmpty(part);
        Assert.NotEqual(FIRST_SENTENCE, part);
        Assert.StartsWith(part, FIRST_SENTENCE);
        Game.Click("TextButton");
        Assert.Equal(FIRST_SENTENCE, Game.Text("uiText"));

        // A press on a sentence shown whole starts the next; finish comes after the last.
        for (int i = 0; i < 3; i++)
        {
            Game.Click("TextButton");
            Game.Click("TextButton");
        }
        Assert.Equal("それでは実際にAIを構築して対戦してみましょう。", Game.Text("uiText"));
        Assert.False(Game.Shows("button RepeatButton: もう一度"));
        Game.Click("TextButton");
        Assert.True(Game.Shows("button RepeatButton: もう一度"));
        Assert.True(Game.Shows("button GoToCraftButton: AIを作る"));

        Game.Click("RepeatButton");
        Assert.False(Game.Shows("button RepeatButton: もう一度"));
        Game.Click("TextButton");
        Assert.EndsWith("AIを構築して戦う自動対戦ゲームです。", Game.Text("uiText"));
    }

    [Fact]
    public void TutorialReplayResetsTheProgramAndItsSkipReturnsToMain()
    {
        Game.ToMain();
        Game.SaveProgram(Game.OneAction("enemy", "attack"));

        Game.Click("TutorialButton");
        Assert.Equal("Tutorial", Engine.SceneName);
        Assert.Equal(new AI().GetJson(), PlayerPrefs.GetString("AI_DATA", null));

        // Shown since the tutorial was completed before.
        Game.Click("SkipTutorialButton");
        Assert.Equal("Main", Engine.SceneName);
        Assert.True(User.IsTutorialFinished);
        Assert.True(Game.Shows("button CraftButton: AI作成"));
    }
}
