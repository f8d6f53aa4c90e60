/*
 * Holds an AI program as a grid of 4 lines by 5 rows of blocks, kept in one flat 20-slot array
 * that Getlinear addresses. The Set methods place blocks, GetBlockList and GeBlockType read them
 * back, and GetJson serializes the object with LitJson. The string constructor rebuilds a grid
 * from that JSON by first filling every slot with a plain block and then overwriting slots in
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI
{
    public BlockBase[] blockList;
    public const int BLOCK_LINE_MAX = 4;
    public const int BLOCK_ROW_MAX = 5;

    public AI()
    {
        ReSetBlockList(ref blockList);
    }

    public AI(string _json)
    {
        // Must run before GenerateFrom, which writes into the existing array; slots past the end
        // of the JSON list keep these plain blocks.
        ReSetBlockList(ref blockList);
        GenerateFrom(_json);
    }

    private void ReSetBlockList(ref BlockBase[] _blockList)
    {
        // Filling every slot with a plain BlockBase means no slot is ever null.
        _blockList = new BlockBase[BLOCK_LINE_MAX * BLOCK_ROW_MAX];
        for (int i = 0; i < _blockList.Length; i++)
        {
            _blockList[i] = new BlockBase();
        }
    }

    private void SetTimeCondition(BlockBase[] _blockList)
    {
        var conditions = new List<string>();
        conditions.Add("turn");
        conditions.Add("<=");
        conditions.Add("50%");
        blockList[Getlinear(0, 0)] = new IfBlock("timer", conditions, new int[] { 0, 1 }, new int[] { 1, 0 });
       blockList[Getlinear(0, 1)] = new ActionBlock("enemy", "attack");
    }

    //******************** Enemy Strength Conditions ******************

    private void SetConditionEnemyHP(BlockBase[] _blockList, string _value)
    {
        var conditions = new List<string>();
        conditions.Add("hp");
        conditions.Add(">=");
        conditions.Add(_value);
        blockList[Getlinear(1, 0)] = new IfBlock("enemy", conditions, new int[] { 0, 1 }, new int[] { 1, 0 });
        blockList[Getlinear(1, 1)] = new ActionBlock("enemy", "attack");
    }

    //******************** Block Controller ***************************

    public string GeBlockType(int _line, int _row)
    {
        return blockList[Getlinear(_line, _row)].GetType().ToString();
    }
    public void SetBlockBase(int _line, int _row)
    {
        blockList[Getlinear(_line, _row)] = new BlockBase();
    }
    public void SetIfBlock(int _line, int _row, IfBlock _ib)
    {
        // Stores a copy made with the block's own arrows, so later changes to _ib's conditions or
        // arrows don't reach the grid; all-zero arrows come back as the defaults.
        blockList[Getlinear(_line, _row)] = _ib.GetCopy(_ib.trueArrow, _ib.falseArrow);
    }
    public void SetActionBlock(int _line, int _row, ActionBlock _ab)
    {
        blockList[Getlinear(_line, _row)] = _ab.GetCopy();
    }

    public BlockBase GetBlockList(int _line, int _row)
    {
        // Returns the stored instance, so changes made through it alter the grid.
        return blockList[Getlinear(_line, _row)];
    }

    //******************** Util ***************************************

    public int Getlinear(int _line, int _row)
    {
        // Line-major mapping: (2, 3) gives 5*2+3 = 13. Row isn't range-checked on its own, so (0,
        // 5) reaches the same slot as (1, 0).
        return (BLOCK_ROW_MAX * _line) + _row;
    }

    //******************** Json ***************************************

    public string GetJson()
    {
        string jsonStr = LitJson.JsonMapper.ToJson(this);
        return jsonStr;
    }

    private void GenerateFrom(string _json_str)
    {
        JsonNode json = JsonNode.Parse(_json_str);
        var jBlockList = json["blockList"];
        // Entry i fills slot i, so a list longer than 20 throws. The type key holds the class name
        // each block stored in its constructor, and unknown names become plain blocks.
        for (int i = 0; i < jBlockList.Count; i++)
        {
            var jBlock = jBlockList[i];
            var block = jBlockList[i]["target"];
            var target = block.Get<string>();
            var type = jBlockList[i]["type"].Get<string>();
            switch (type)
            {
                case "BlockBase":
                default:
                    blockList[i] = new BlockBase();
                    break;
                case "IfBlock":
                    var jConditions = jBlock["conditions"];
                    var conditions = new List<string>();
                    foreach(JsonNode condition in jConditions)
                    {
                        conditions.Add(condition.Get<string>());
                    }
                    var jTrue = jBlock["trueArrow"];
                    var jFalse = jBlock["falseArrow"];
                    // Only the first two numbers of each arrow are read; they arrive as long and
                    // are narrowed to int.
                    var trueArrow = (new int[] {
                        (int)jTrue[0].Get<long>(),
                        (int)jTrue[1].Get<long>(),
                    });
                    var falseArrow = (new int[] {
                        (int)jFalse[0].Get<long>(),
                        (int)jFalse[1].Get<long>(),
                    });
                    blockList[i] = new IfBlock(target, conditions, trueArrow, falseArrow);
                    break;
                case "ActionBlock":
                    var action = jBlock["action"].Get<string>();
                    blockList[i] = new ActionBlock(target, action);
                    break;
            }
        }
    }
}
