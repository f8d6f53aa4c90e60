/*
 * Base stats for battle objects: id, maximum and current HP, attack, a defence value named diff,
 * and a dead flag. Damage and the string-typed "up"/"down" actions change these values. HP is kept
 * between 0 and initHp, and diff is capped at 100.
 */
using UnityEngine;

//HP, AT, DEFの最大値を設定するスクリプト
//これから派生する
[System.Serializable]
public class ObjectBase : Target
{
    //ID
    public int id;
    //最大HP
    public int initHp;
    //耐久値
    public int hp;
    //攻撃力
    public int at;
    //守りの度合い
    public int diff;
    //倒されたかどうか
    public bool IsDead;

    public ObjectBase(int _id, int _initHp, int _at, int _diff)
    {
        id = _id;
        initHp = _initHp;
        hp = _initHp;
        at = _at;
        diff = _diff;
        IsDead = false;
    }

    //HP減少
    public void OnDamage(int _attack)
    {
        // For example, hp 5 with _attack 8 gives -3, which is raised to 0. There is no upper cap
        // here, unlike in HitPointsFunc.
        hp = hp - _attack;

        if (hp <= 0)
        {
            hp = 0;
        }
    }

    //HP操作用アクション
    public void HitPointsFunc(int _value, string _type)
    {
        // Any type other than "up" or "down" changes nothing, but the clamps below still run.
        if (_type == "up")
        {
            hp = hp + _value;
        }
        else if (_type == "down")
        {
            hp = hp - _value;
        }
        else { }

        //最大HPを超えない
        if (hp > initHp)
        {
            hp = initHp;
        }
        //下限値
        if (hp < 0)
        {
            hp = 0;
        }
    }

    //AT操作用アクション
    public void ATFunc(int _value, string _type)
    {
        if (_type == "up")
        {
            at = at + _value;
        }
        else if (_type == "down")
        {
            // No clamp is applied, so AT can go below 0.
            at = at - _value;
        }
        else { }
    }
    //DIFF操作用アクション
    public void DiffFunc(int _value, string _type)
    {
        if (_type == "up")
        {
            diff = diff + _value;
        }
        else if (_type == "down")
        {
            diff = diff - _value;
        }
        else { }
        // Only an upper cap of 100 applies; diff has no lower bound.
        if (diff > 100)
        {
            diff = 100;
        }
    }
}
