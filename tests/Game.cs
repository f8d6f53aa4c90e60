using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The tests share the engine's and the game's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the start does: a launch on a PlayerPrefs file of the test's own, then the
/// typed commands.
/// </summary>
static class Game
{
    static string prefsFile;

    public static void Launch(bool _test = false)
    {
        if (prefsFile != null) File.Delete(prefsFile);
        prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        Relaunch(_test);
    }

    // A new launch that keeps the saved values.
    public static void Relaunch(bool _test = false)
    {
        User.IsTutorialFinished = false;
        User.HelpBattleMode = false;
        Scenes.Test = _test;
        Scenes.Register();
        Engine.Launch("Title");
    }

    // Main with the tutorial finished: Title's skip, then Main's.
    public static void ToMain(bool _test = false)
    {
        Launch(_test);
        Click("SkipTutorialButton");
        Click("SkipTutorialButton");
    }

    // A scene load as a script makes it, then the frame it takes effect in and the scene's first.
    public static void Load(string _scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(_scene);
        Frames(2);
    }

    // Frames until the condition holds, at most _max of them.
    public static void FramesUntil(Func<bool> _done, int _max = 5000)
    {
        for (int i = 0; i < _max && !_done(); i++)
        {
            Engine.Frame();
        }
        Assert.True(_done());
    }

    // Presses the text button until the condition holds.
    public static void PressTextUntil(Func<bool> _done)
    {
        FramesUntil(() =>
        {
            Click("TextButton");
            return _done();
        }, 10);
    }

    public static string[] Show()
    {
        return Shell.Run("show").Split('\n');
    }

    public static bool Shows(string _line)
    {
        return Show().Contains(_line);
    }

    public static void Click(string _name)
    {
        Assert.Equal(string.Empty, Shell.Run("click " + _name));
    }

    public static void Frames(int _count)
    {
        Shell.Run("frames " + _count);
    }

    public static T Find<T>(string _name)
    {
        return Engine.Objects.First(_each => _each.name == _name).GetComponent<T>();
    }

    public static string Text(string _name)
    {
        return Find<Text>(_name).text;
    }

    // A program of one action block, at (0,0).
    public static AI OneAction(string _target, string _action)
    {
        AI ai = new AI();
        ai.SetActionBlock(0, 0, new ActionBlock(_target, _action));
        return ai;
    }

    // A program saved for the player.
    public static void SaveProgram(AI _ai)
    {
        User.GetInstance().ai_string = _ai.GetJson();
        User.GetInstance().Save();
    }
}
