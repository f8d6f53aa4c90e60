/*
 * Groups a battle's Timer, units and castles. The sized constructor creates the Timer from the
 * turn limit along with empty arrays, while the parameterless one leaves all three fields null.
 */
using UnityEngine;


//Unit
//Castle
//Timerをまとめていたクラス
public class FieldMap
{
    public Timer Timer;                 //タイマー
    public Unit[] UnitList;             //ユニットリスト
    public Castle[] CastleList;         //城リスト

    public FieldMap()
    {

    }
    public FieldMap(int _TURN_MAX, int _UNIT_MAX, int _CASTLE_MAX)
    {
        Timer = new Timer(_TURN_MAX);
        UnitList = new Unit[_UNIT_MAX];
        CastleList = new Castle[_CASTLE_MAX];
    }
}
