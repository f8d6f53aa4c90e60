/*
 * Defines the battle pieces: castles and units share ObjectBase hit points and stats, and a Timer
 * counts turns as another target a condition can test. Each unit carries a block graph parsed from
 * JSON, and SelectTargetAction walks it from its first cell, testing IfBlock conditions against
 * the FieldMap until an ActionBlock fixes the action, target and MP cost on the unit.
 * PerformAction then applies that stored choice, so selection has to run before it each turn. Unit
 * ids double as side indexes 0 and 1, and the opposing side is found as (id+1)%2 in the field's
 * unit and castle lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds nothing to ObjectBase; its type name Castle is what GetParsent and the comparisons switch
/// on.
/// </summary>
public class Castle :ObjectBase{
    public Castle(int _id, int _initHp, int _at, int _diff):base(_id, _initHp, _at, _diff){
    }
}


/// <summary>
/// Turn counter a condition reaches through the word timer; GetParsent divides turn by initTurn, so
/// the parameterless constructor's initTurn of 0 cannot be used there.
/// </summary>
public class Timer:Target{
    public int initTurn;
    public int turn;
    public Timer(){
    }
    public Timer(int _turn){
        initTurn = _turn;
        turn =_turn;
    }
}

public class Unit :ObjectBase {
    const int PLAYER1 = 0;
    const int PLAYER2 = 1;
    //LIFEは残機。ライフが0になると戦闘不能になる。

    public int life;
    // 残機数。
    // 少なくなるほど金銭的に窮地なので、なんらかの対策を打つ必要がある

    public int downCount;
    // 行動停止ターン数

    public int mp;
    //このターンで行動するために使用するMP。
    //企画上は0~100だけど、もしかしたらそれ以上でもいいかもしれない。

    public int initDownCount = 3;
    //戦闘不能回数
    //3回目の戦闘不能で完全に破壊され、そのエピソードは終了する。
    //なので、このカウントを増やす回復アイテムもなんとなくありだと思う

    public int initMp;
    //　戦闘終了後は回復します。
    //　その回復量に影響を及ぼすアイテムくらいは欲しいかも

    public String action;
    //　行動　attack,guard,heal,support,wait,atkUp
    public Target target;
    //　対象
    public String target_str;
    /// <summary>
    /// Parsed behaviour graph; its blockList is a flat array of cells read row by row in
    /// SelectTargetAction.
    /// </summary>
    public JsonNode AIJson;

    /// <summary>
    /// Starts with full hp, mp and down count, no target and the wait action; the JSON text is
    /// parsed once here.
    /// </summary>
    public Unit(int _id, int _life, int _initHp, int _initMp, String _jsonText, int _at, int _diff) : base(_id, _initHp, _at, _diff) {
        life = _life;
        downCount = initDownCount;
        initMp = _initMp;
        mp = _initMp;
        action = "wait";
        target = null;
        AIJson = JsonNode.Parse(_jsonText);
        consumptionMp = 0;
    }

    /// <summary>
    /// Builds the command text as a target prefix, a colon, then the action word. Only attack keeps
    /// the prefix; the other listed actions replace the whole text, an empty action gives an empty
    /// string, and an unlisted action leaves just the prefix and colon.
    /// </summary>
    public string GetCommandText() {
        if (IsDead) {
            return "戦闘不能";
        }
        String text = string.Empty;

        // The prefix depends only on what the target's ToString returns, not on which side the
        // target belongs to.
        switch (target?.ToString()) {
            case "Unit":
                text = "敵兵";
                break;
            case "Castle":
                text = "敵城";
                break;
        }
        text += ":";

        switch (action) {
            case "":
                text = string.Empty;
                break;
            case "MP不足":
                text = "MP不足";
                break;
            case "attack":
                text += "攻撃";
                break;
            case "guard":
                text = "防御";
                break;
            case "heal":
                text = "回復";
                break;
            case "at_up":
                text = "攻撃強化";
                break;
            case "diff_up":
                text = "防御強化";
                break;
            case "mp_up":
                text = "待機";
                break;
            case "wait":
                text = "待機";
                break;
        }

        return text;
    }

    /// <summary>
    /// Revives after a knockout by restoring down count, hp and mp to their initial values and
    /// clearing the choice; life is left unchanged.
    /// </summary>
    public void GetUp() {
        downCount = initDownCount;
        hp = initHp;
        mp = initMp;
        action = "wait";
        target = null;
        IsDead = false;
    }

    /// <summary>
    /// Maps a target word to an object on the field. The word enemy is resolved first: the enemy
    /// castle once the enemy soldier's hp is 0 or less, otherwise the soldier. Words with no case,
    /// such as none, castle or an empty string, give null.
    /// </summary>
    private Target GetTargetOf(FieldMap _fieldMap,string _target_str){
        Target t=null;
        if (_target_str == "enemy") {
            if (_fieldMap.UnitList[(this.id+1)%2].hp <= 0) {
                _target_str = "enemy_castle";
            }else{
                _target_str = "enemy_soldier";
            }
        }
        switch (_target_str){
            case "timer":
                t = _fieldMap.Timer;
                break;
            case "enemy_soldier":
                t = _fieldMap.UnitList[(this.id+1) % 2];
                break;
            case "enemy_castle":
                t = _fieldMap.CastleList[(this.id+1) % 2];
                break;
            case "self":
                t = this;
                break;
            case "my_castle":
                t = _fieldMap.CastleList[id];
                break;
        }
        return t;
    }

    /// <summary>
    /// Leaves its result in target, action and consumptionMp, and returns the visited cells
    /// starting with (0,0); later cells are added only when the unit's id is 0.
    /// </summary>
    public List<int[]> SelectTargetAction(FieldMap _fieldMap) {
        consumptionMp = 0;
        List<int[]> list = new List<int[]> { new int[2]{ 0,0} };
        target_str = string.Empty;
        String actionString = "wait";
        //First.Intで回数を数えてフリーズを防ぐ

        //ブロック配置を二次元で所得する
        //ブロック配置はx,y座標によって参照される

        JsonNode blockList = AIJson["blockList"];

        // i is the row and j the column; x and y are fixed indexes into an arrow pair, so arrow[0]
        // moves the row and arrow[1] the column.
        int i = 0;
        int j = 0;
        bool flg = true;
        int x = 1;
        int y = 0;
        int loopCount = 0;
        // Counts down once per cell read; the 20th read ends the walk as a wait, so at most 19
        // cells are evaluated in one selection.
        int hangingUpPreventionCount = 20;
        // The loop also ends when a move reaches the last row or column bound; the action then
        // stays wait while target_str keeps the last IfBlock's target.
        while (flg && i < AI.BLOCK_LINE_MAX && j < AI.BLOCK_ROW_MAX) {
            hangingUpPreventionCount--;
            if (hangingUpPreventionCount <= 0) {
                target_str = string.Empty;
                actionString = "wait";
                flg = false;
                break;
            }
            // Cells are stored row by row: with a row length of 5, row 2 column 3 is entry 13.
            var block = blockList[(AI.BLOCK_ROW_MAX * i) + j];

            switch (block["type"].Get<string>()) {
                // A plain block does not move the position, so the walk reads it again until the
                // counter runs out and the unit waits with no target.
                case "BlockBase":
                    break;

                case "IfBlock":
                    //ifブロック
                    //targetで対象を指定
                    target_str = block["target"].Get<string>();

                    JsonNode actionArrayNode = block["conditions"];

                    int[] arrowXY = new int[2];
                    if (Comparison(_fieldMap, target_str, actionArrayNode)) {
                        // Arrows are offsets from the current cell as [rows, columns]; at (1,2) an
                        // arrow of [1,-1] leads to (2,1).
                        arrowXY[0] = (int)block["trueArrow"][0].Get<long>();
                        arrowXY[1] = (int)block["trueArrow"][1].Get<long>();
                    } else {
                        arrowXY[0] = (int)block["falseArrow"][0].Get<long>();
                        arrowXY[1] = (int)block["falseArrow"][1].Get<long>();
                    }

                    if (arrowXY[0] == 0 && arrowXY[1] == 0) {
                        //ブロック移動先が0になっていたら終了
                        target_str = "none";
                        // The word none has no case in GetTargetOf, so target becomes null and
                        // PerformAction does nothing this turn.
                        actionString = "wait";
                        flg = false;
                    }
                    else {
                        //ブロック移動
                        i = i + arrowXY[y];
                        j = j + arrowXY[x];
                        if (id == 0) {
                            list.Add(new int[] { i, j });
                        }
                    }
                    break;

                //actionブロック
                case "ActionBlock":
                    //targetで対象を指定
                    target_str = block["target"].Get<string>();
                    actionString = block["action"].Get<string>();
                    consumptionMp = (int)block["mp"].Get<long>();
                    // The cost doubles for attacks and for the castle target word; an attack block
                    // with mp 5 costs 10.
                    if (target_str == "castle" || actionString == "attack") {
                        consumptionMp *= 2;
                    }

                    //action終了。ループを抜ける
                    flg = false;
                    break;
            }

            loopCount++;
            if (loopCount > 500) {
                flg = false;
            }
        }
        // Target and action are written only here, after the walk, so another unit's conditions
        // read this unit's last completed choice.
        target = GetTargetOf(_fieldMap, target_str);
        action = actionString;

        return list;
    }

    /// <summary>
    /// Reads conditions as [label, kind, a, b]. Label action with kind previous checks the target's
    /// stored choice against target word a and action b; otherwise kind min_max tests the label's
    /// percentage against a to b, and kind castle compares hit points using operator a against the
    /// object named by b. Any other combination is false.
    /// </summary>
    private bool Comparison(FieldMap _fieldMap, string _target_str, JsonNode _conditions) {
        Target target_obj = GetTargetOf(_fieldMap, _target_str);
        //labelで参照を分ける
        String label = _conditions[0].Get<string>();

        String comp = _conditions[1].Get<string>();
        if (label == "action") {
            if (comp == "previous") {
                String _previousTarget = _conditions[2].Get<string>();
                String _previousAction = _conditions[3].Get<string>();
                return ComparisonPreviousAction(target_obj, _previousTarget, _previousAction);
            }
        }
        else {
            if (comp == "min_max") {
                String _min = _conditions[2].Get<string>();
                String _max = _conditions[3].Get<string>();
                return ComparisonMinMax(target_obj, label, _min, _max);
            }
            else if (comp == "castle") {
                String compObjStr = _conditions[3].Get<string>();
                Target comp_obj = GetTargetOf(_fieldMap, compObjStr);
                String operaterStr = _conditions[2].Get<string>();
                return ComparisonObject(target_obj, label, operaterStr, comp_obj);
            }
        }
        return false;
    }

    private bool ComparisonMinMax(Target _targetObj, string _comparison_label_str, string _min,string _max){
        // A percent sign is dropped, so 30% and 30 both give 30; other text makes int.Parse throw.
        int min = int.Parse(_min.Replace("%", string.Empty));
        int max = int.Parse(_max.Replace("%", string.Empty));
        //値の割合を計算して、比較する。
        int value = GetParsent(_targetObj, _comparison_label_str);
        // Both bounds are inclusive: with 30% to 50%, hp 50 of 100 passes and 51 fails.
        if (min <= value && value <= max) {
            return true;
        }
        else {
            return false;
        }
    }

    //対象の値を割合で取得する
    private int GetParsent(Target _targetObj, string _paramType) {
        // Integer division truncates: 1 turn left of 3 gives 33. Life is a raw count, a castle
        // gives its hp percentage whatever the parameter, and an unlisted parameter or target
        // gives -1, which fails any range starting at 0. The initial values divided by must be
        // nonzero.
        switch (_targetObj?.GetType().ToString()) {
            case "Timer":
                return (((Timer)_targetObj).turn * 100) / ((Timer)_targetObj).initTurn;
            case "Unit":
                if (_paramType == "hp") {
                    return ((Unit)_targetObj).hp * 100 / ((Unit)_targetObj).initHp;
                }
                if (_paramType == "mp") {
                    return ((Unit)_targetObj).mp * 100 / ((Unit)_targetObj).initMp;
                }
                if (_paramType == "life") {
                    return ((Unit)_targetObj).life;
                }
                return -1;
            case "Castle":
                return (((Castle)_targetObj).hp * 100) / ((Castle)_targetObj).initHp;
            default:
                return -1;
        }
    }

    //前回行動を比較する
    private bool ComparisonPreviousAction(Target _targetObj,string _previousTarget, string _previousAction) {
        //ユニット取得
        switch (_targetObj?.GetType().ToString()) {
            // Only a unit has a stored action, so any other target, or null, gives false.
            case "Unit":
                //処理継続
                break;

            default:
                Debug.Log(false);
                return false;
                //処理終了
        }

        // Reads whatever the unit holds now; if it has already run SelectTargetAction this turn,
        // that is its new choice rather than last turn's.
        Unit unit = (Unit)_targetObj;
        String actionStr = unit.action;

        if (actionStr != _previousAction) {
            return false;
        }

        // A unit that chose no soldier or castle, such as one that waited with no target, matches
        // no previous target.
        ObjectBase target = unit.target as ObjectBase;
        if (target == null) {
            return false;
        }

        // Castles share their side's id, so "enemy" matches the enemy soldier and the enemy castle
        // alike.
        if (_previousTarget == "enemy" && (target.id+1) % 2 == unit.id) {
            return true;
        }

        // The words self and my_castle match the unit's own side, enemy_soldier and enemy_castle
        // the other side, each only for the matching kind of object.
        switch (target.GetType().ToString()) {
            case "Unit":
                if (_previousTarget == "self" && target.id == unit.id) {
                    return true;
                }

                if (_previousTarget == "enemy_soldier" && (target.id + 1) % 2 == unit.id) {
                    return true;
                }
                break;

            default:
                if (_previousTarget == "my_castle" && target.id == unit.id) {
                    return true;
                }
                if (_previousTarget == "enemy_castle" && (target.id + 1) % 2 == unit.id) {
                    return true;
                }
                break;
        }

        return false;
    }

    //オブジェクト同士を比較する
    private bool ComparisonObject(Target _targetObj,string _comparison_label_str,string _operater, Target _comparisonObj) {
        // Only hit points are compared, whatever the label; a target that is neither a unit nor a
        // castle leaves both sides 0, which passes only the equal and or-equal operators.
        int leftValue=0;
        int rightValue=0;

        // A soldier may be compared with a castle: both have hit points. What is not a soldier or
        // a castle counts as 0.
        switch (_targetObj?.GetType().ToString()) {
            case "Unit":
                leftValue = ((Unit)_targetObj).hp;
                rightValue = (_comparisonObj as ObjectBase)?.hp ?? 0;
                break;
            case "Castle":
                leftValue = ((Castle)_targetObj).hp;
                rightValue = (_comparisonObj as ObjectBase)?.hp ?? 0;
                break;
        }

        return GetComparisonMatch(leftValue, rightValue, _operater);
    }

    /// <summary>
    /// Each operator is accepted as a symbol or in its word form; an unlisted operator gives false.
    /// </summary>
    private bool GetComparisonMatch(int _left, int _right, string _operater) {
        switch (_operater) {
            case ">":
            case "_greater than_":
                if (_left > _right) {
                    return true;
                }
                break;
            case "<":
            case "_less than_":
                if (_left < _right) {
                    return true;
                }
                break;
            case ">=":
            case "_greater than or equal to_":
                if (_left >= _right) {
                    return true;
                }
                break;
            case "<=":
            case "_less than or equal to_":
                if (_left <= _right) {
                    return true;
                }
                break;
            case "==":
            case "_equal to_":
                if (_left == _right) {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// The same inclusive test as ComparisonMinMax, on values that are already integers.
    /// </summary>
    private bool GetComparisonMatchMinMax(int _min,int _max,int _value) {
        if(_min<=_value&&_value <= _max) {
            return true;
        }
        return false;
    }

    //actionのMP不足判定
    private bool IsNotEnoughMP(String _action) {
        // Uses the cost stored by the last selection rather than a per-action table.
        if (mp < consumptionMp) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Per-action cost table; the negative entries for mp_up and wait become a gain once
    /// subtracted, and an unlisted action costs 0.
    /// </summary>
    private int GetMpValue(string _action) {
        switch (_action) {
            case "attack":
                return MP_ATTACK;
            case "heal":
                return MP_HEAL;
            case "guard":
                return MP_GUARD;
            case "at_up":
                return MP_ATUP;
            case "diff_up":
                return MP_DIFFUP;
            case "mp_up":
                return MP_MPUP;
            case "wait":
                return MP_WAIT;
        }
        return 0;
    }

    // 行動によるMP消費
    private void MpConsumption(String _action) {
        // MP is not clamped below zero, so a cost larger than mp leaves it negative; the cap of
        // 100 matters only for a negative cost.
        mp -= consumptionMp;
        if (mp > 100) {
            mp = 100;
        }
    }

    private void mpUp() {
        // Subtracting the negative constant adds 30, capped at 100: mp 85 becomes 100.
        mp -= MP_MPUP;
        if (mp > 100) {
            mp = 100;
        }
    }

    /// <summary>
    /// Cost of the action chosen by the last selection; reset to 0 at the start of each
    /// SelectTargetAction and subtracted in MpConsumption.
    /// </summary>
    private int consumptionMp;

    const int MP_ATTACK = 5;
    const int MP_HEAL = 10;
    const int MP_GUARD = 4;
    const int MP_ATUP = 10;
    const int MP_DIFFUP = 5;
    /// <summary>
    /// Negative costs mean these actions restore MP.
    /// </summary>
    const int MP_MPUP = -30;
    const int MP_WAIT = -30;

    public void SetTarget(ObjectBase _target) {
        target = _target;
    }

    public void PerformAction() {
        //行動の発動
        if (target == null) {
            return;
        }
        string targetAction = string.Empty;

        // obj is null when the target is the timer, which a walk that leaves the grid after a
        // timer condition keeps; its action is then "wait", which does not use obj.
        ObjectBase obj = target as ObjectBase;
        // targetAction is taken only from a unit, so attacks on a castle are never reduced by
        // guarding.
        switch (obj?.GetType().ToString()) {
            case "Unit":
                targetAction= ((Unit)obj).action;
                break;
        }

        int amount = 0;

        switch (action) {
            case "attack":
                MpConsumption(action);
                amount = at;
                //ガード中のユニットはダメージを9割軽減。
                if (obj.GetType().ToString() == "Unit" && targetAction == "guard") {
                    // Guarding removes 90% with integer math and a floor of 1: at 25 deals 25 - 22
                    // = 3, and at 5 deals 1.
                    amount = amount - ((amount * 90) / 100);
                    if( amount == 0) {
                        amount = 1;
                    }
                }

                obj.OnDamage(amount);
                break;

            case "heal":
                MpConsumption(action);
                // Healing is twice this unit's at value; at 12 heals 24.
                amount = at * 2;
                obj.HitPointsFunc(amount, "up");
                break;

            case "guard":
                MpConsumption(action);
                break;

            case "wait":
            case "mp_up":
                mpUp();
                break;

            case "at_up":
                MpConsumption(action);
                // The bonus is 15% of at, truncated: at 20 gives 3, and any at below 7 gives 0.
                amount = at * 15 / 100;
                obj.ATFunc(amount, "up");
                break;

            case "diff_up":
                MpConsumption(action);
                // Defense rises by a flat 5 whatever the unit's stats.
                amount = 5;
                obj.DiffFunc(amount,"up");
                break;
            // This case, like any unlisted action, changes nothing.
            case "mp0":
                //ダメージ受けてMP-
                break;
        }
    }
}
