using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands: show, click NAME or NAME#n, frames N. Objects carry the names of the fields
/// that hold them; #n tells apart active ones that share a name.
/// </summary>
public static class Shell
{
    public static string Run(string _line)
    {
        string[] words = _line.Trim().Split(' ', 2);
        switch (words[0])
        {
            case "show":
                return Show();
            case "click":
                return Click(words[1]);
            case "frames":
                for (int i = 0; i < int.Parse(words[1]); i++) Engine.Frame();
                return string.Empty;
            default:
                return "commands: show, click NAME[#n], frames N, quit";
        }
    }

    // The scene, every active button with its label, then every other active Text.
    static string Show()
    {
        List<string> lines = new List<string> { "scene " + Engine.SceneName };
        lines.AddRange(Named(Buttons()).Select(_each => "button " + _each.Key + ": " + Flat(string.Join(" ", _each.Value.GetComponentsInChildren<Text>().Select(_text => _text.text)))));
        lines.AddRange(Named(Texts()).Select(_each => "text " + _each.Key + ": " + Flat(_each.Value.text)));
        return string.Join("\n", lines);
    }

    static string Click(string _name)
    {
        Button button = Named(Buttons()).FirstOrDefault(_each => _each.Key == _name || _each.Key == _name + "#0").Value;
        if (button == null) return "no active button " + _name;
        Engine.Click(button);
        return string.Empty;
    }

    static IEnumerable<Button> Buttons()
    {
        return Engine.Objects.Where(_each => _each.activeInHierarchy).Select(_each => _each.GetComponent<Button>()).Where(_button => _button != null);
    }

    // Texts that are not a button's label.
    static IEnumerable<Text> Texts()
    {
        return Engine.Objects.Where(_each => _each.activeInHierarchy && _each.transform.parent?.GetComponent<Button>() == null)
            .Select(_each => _each.GetComponent<Text>()).Where(_text => _text != null);
    }

    static List<KeyValuePair<string, T>> Named<T>(IEnumerable<T> _components) where T : Component
    {
        List<T> list = _components.ToList();
        return list.Select((_each, _index) =>
        {
            string name = _each.gameObject.name;
            if (list.Count(_other => _other.gameObject.name == name) == 1) return KeyValuePair.Create(name, _each);
            return KeyValuePair.Create(name + "#" + list.Take(_index).Count(_other => _other.gameObject.name == name), _each);
        }).ToList();
    }

    static string Flat(string _text)
    {
        return _text.Replace("\n", " ");
    }
}
