/*
 * Conditional grid block holding a list of condition strings and two two-element arrows, true and
 * false. GetCopy and SetArrow copy arrow values element by element, while the constructors keep
 * the caller's list and arrays by reference. GetLabel turns target and conditions into display
 * text, picking a formatter by conditions[0] and translating keys through fixed dictionaries that
 * throw KeyNotFoundException on unknown keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class IfBlock : BlockBase
{
    public List<string> conditions = new List<string>();

    /// <summary>
    /// Defaults that GetCopy also restores when given an all-zero arrow.
    /// </summary>
    public int[] trueArrow = new int[] { 0, 1 };
    public int[] falseArrow = new int[] { 1, 0 };

    public IfBlock()
    {
    }

    public IfBlock(int[] _trueArrow, int[] _falseArrow)
    {
        trueArrow = _trueArrow;
        falseArrow = _falseArrow;
    }

    public IfBlock(string _target, int[] _trueArrow, int[] _falseArrow)
    {
        target = _target;
        trueArrow = _trueArrow;
        falseArrow = _falseArrow;
    }

    /// <summary>
    /// Stores references, so later edits to the passed list or arrays show up in this block.
    /// </summary>
    public IfBlock(string _target, List<string> _conditions, int[] _trueArrow, int[] _falseArrow)
    {
        target = _target;
        conditions = _conditions;
        trueArrow = _trueArrow;
        falseArrow = _falseArrow;
    }

    public bool GetBool()
    {
        return true;
    }

    public void SetArrow(int[] _trueArrow, int[] _falseArrow)
    {
        // Copies only indexes 0 and 1; a shorter array throws and extra elements are dropped.
        trueArrow = new int[] { _trueArrow[0], _trueArrow[1] };
        falseArrow = new int[] { _falseArrow[0], _falseArrow[1] };
    }

    public IfBlock GetCopy(int[] _trueArrow, int[] _falseArrow)
    {
        int[] ta = new int[] { _trueArrow[0], _trueArrow[1] };
        int[] fa = new int[] { _falseArrow[0], _falseArrow[1] };
        // {0, 0} counts as unset: GetCopy({0,0}, {2,3}) yields arrows {0,1} and {2,3}.
        if (ta[0] == 0 && ta[1] == 0) ta = new int[] { 0, 1 };
        if (fa[0] == 0 && fa[1] == 0) fa = new int[] { 1, 0 };
        // The conditions list is copied so the copy and the original can be edited apart.
        return new IfBlock(target, new List<string>(conditions), ta, fa);
    }

    //****************************** Show Text ********************************

    string GetTetxtMinMaxMethod(string _target, string _c0, string _c2, string _c3)
    {
        var text = string.Empty;
        // Life values carry no percent sign: c2 "2" and c3 "2" give the target label, "life", a
        // newline and "2".
        if (_c0 == "life")
        {
            if (_c2 == _c3) text = _target + _c0 + "\n" + _c2;
            else text = _target + _c0 + "\n" + _c2 + "-" + _c3;
            return text;
        }
        if (_c0 == "turn")
        {
            // Turn labels drop the word itself, leaving the target label and the range.
            _c0 = string.Empty;
        }
        // Equal bounds print one value: ("30","30") gives "30%", ("30","70") gives "30-70%".
        if (_c2 == _c3) text = _target + _c0 + "\n" + _c2 + "%";
        else text = _target + _c0 + "\n" + _c2 + "-" + _c3 + "%";
        return text;
    }

    string GetPreviousActionMethod(string _target, string _c0, string _c2, string _c3)
    {
        var JapaneseTarget = new Dictionary<string, string>()
        {
            { "self", "自分"},
            { "enemy_soldier", "敵"},
        };
        var JapaneseMethod = new Dictionary<string, string>()
        {
            { "enemy", string.Empty},
            { "enemy_soldier", "兵"},
            { "enemy_castle", "城"},
            { "castle", "城"},
            { "self", string.Empty},
        };
        var JapaneseAction = new Dictionary<string, string>()
        {
            { "attack", "攻撃"},
            { "guard", "防御"},
            { "wait", "待機"},
            { "at_up", "攻撃強化"},
        };
        // Target must be self or enemy_soldier, and _c2 and _c3 must be keys of the method and
        // action maps.
        var text = JapaneseTarget[_target] + "の行動" + "\n";
        text += JapaneseMethod[_c2] + JapaneseAction[_c3];
        return text;
    }

    public string GetObjectNames(string _text)
    {
        var JapaneseWords = new Dictionary<string, string>()
        {
            { "timer", "時間"},
            { "enemy", "敵"},
            { "enemy_soldier", "敵兵"},
            { "enemy_castle", "敵城"},
            { "self", string.Empty},
            { "my_castle", "自城"},
            { "castle", "城"},
        };
        // Unknown words throw; self maps to an empty string.
        return JapaneseWords[_text];
    }

    public override string GetLabel()
    {
        var text = string.Empty;
        // Checked before any lookup, so a none target needs no conditions.
        if (target == "none") return string.Empty;
        var JapaneseWords = new Dictionary<string, string>()
        {
            { "timer", "時間"},
            { "enemy", "敵"},
            { "enemy_castle", "敵城"},
            { "enemy_soldier", "敵兵"},
            { "self", string.Empty},
            { "my_castle", "自城"},
            { "castle", "城"},
        };
        // conditions needs at least one entry, and the action and min_max branches read indexes 2
        // and 3, so those need four.
        switch (conditions[0])
        {
            case "action":
                // Passes the raw target key, not its translation, because GetPreviousActionMethod
                // does its own lookup.
                text = GetPreviousActionMethod(target, conditions[0], conditions[2], conditions[3]);
                break;
            case "hp":
                if (conditions[1] == "min_max")
                {
                    text = GetTetxtMinMaxMethod(JapaneseWords[target], conditions[0], conditions[2], conditions[3]);
                }
                else if (conditions[1] == "castle")
                {
                    // conditions[2] of ">" labels the castle HP as ahead, "<" as behind and "=="
                    // as even; any other value leaves the text empty.
                    if (conditions[2] == ">")
                    {
                        text = JapaneseWords["castle"] + conditions[0] + "\n優勢";
                    }
                    else if (conditions[2] == "<")
                    {
                        text = JapaneseWords["castle"] + conditions[0] + "\n劣勢";
                    }
                    else if (conditions[2] == "==")
                    {
                        text = JapaneseWords["castle"] + conditions[0] + "\n均衡";
                    }
                }
                break;
            case "mp":
                if (conditions[1] == "min_max")
                {
                    text = GetTetxtMinMaxMethod(JapaneseWords[target], conditions[0], conditions[2], conditions[3]);
                }
                break;
            case "life":
                if (conditions[1] == "min_max")
                {
                    text = GetTetxtMinMaxMethod(JapaneseWords[target], conditions[0], conditions[2], conditions[3]);
                }
                break;
            case "turn":
                if (conditions[1] == "min_max")
                {
                    text = GetTetxtMinMaxMethod(JapaneseWords[target], conditions[0], conditions[2], conditions[3]);
                }
                break;
            default:
                break;
        }
        // Combinations with no branch return an empty string; upper-casing turns keys such as hp
        // into HP and leaves the Japanese text unchanged.
        return text.ToUpper();
    }
}
