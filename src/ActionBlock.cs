/*
 * Defines an action block that stores an action name and an mp cost looked up from that name, and
 * builds a display label from its target and action. Only the constructors that take an action set
 * the cost, so the parameterless constructor keeps the defaults "wait" and 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActionBlock : BlockBase
{
    public string action = "wait";
    /// <summary>
    /// Stays 0 unless SetMp recognises the action name.
    /// </summary>
    public int mp = 0;

    public ActionBlock() { }

    public ActionBlock(string _action)
    {
        action = _action;
        SetMp(_action);
    }

    public ActionBlock(string _target, string _action)
    {
        target = _target;
        action = _action;
        SetMp(_action);
    }

    /// <summary>
    /// Rebuilds through the two-argument constructor, so mp is recomputed from the action rather
    /// than copied. For example, a block with action "attack" whose mp was changed to 7 copies with
    /// mp 5.
    /// </summary>
    public ActionBlock GetCopy()
    {
        return new ActionBlock(target,action);
    }

   private void SetMp(string _action)
    {
        // An unknown action name matches no case and leaves mp unchanged.
        switch(_action)
        {
            case "attack":
                mp = 5;
                break;
            case "heal":
                mp = 10;
                break;
            case "guard":
                mp = 4;
                break;
            case "at_up":
                mp = 10;
                break;
            case "diff_up":
                mp = 5;
                break;
            case "mp_up":
                mp = 0;
                break;
            case "wait":
                mp = 0;
                break;
        }
    }

    

    /// <summary>
    /// Returns empty for target "none". Otherwise both the target and the action must be keys in
    /// the tables below, or the indexer throws KeyNotFoundException.
    /// </summary>
    public override string GetLabel()
    {
        if(target=="none")
        {
            return string.Empty;
        }
        Dictionary<string, string> targetDic = new Dictionary<string, string>()
        {
            {"timer","時間" },
            {"enemy","敵" },
            {"enemy_soldier","敵兵" },
            {"enemy_castle","敵城" },
            {"self", "自分" },
            {"my_castle", "自城" },
             {"castle","城" },
        };

        Dictionary<string, string> actionDic = new Dictionary<string, string>()
        {
            {"attack","攻撃" },
            {"guard","防御" },
            {"heal","回復" },
            {"at_up","攻撃\n強化" },
            {"diff_up","防御\n強化" },
            {"mp_up","待機" },
            {"wait","待機" },
        };
        string label=string.Empty;
        // Self actions and attacks on "enemy" show only the action word. Every other pair puts the
        // target word on the first line and the action on the second.
        if (target == "self" || (target == "enemy" && action == "attack"))
        {
            label = actionDic[action];
        }
        else
        {     
            label = targetDic[target] + "\n" + actionDic[action];
        }
        
        return label.ToUpper();
    }
}
