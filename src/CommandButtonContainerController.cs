/*
 * Holds one grid button's position and its true and false arrows, shown as child images tagged
 * Arrow whose child order gives the direction index. SetNumber must run first to record the
 * position and collect those images; InitSet, SetNewArrow and DeleteArrow then change the arrows.
 * An arrow is accepted only when its target lies on the grid and the block there does not point
 * back, which needs the whole grid of containers passed in; a refused arrow becomes -1, meaning
 * none. ArrowSettingController reads currentTrueArrow, currentFalseArrow and GetArrow2D(bool) to
 * draw its panel and fill the AI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Buttonブロック一個ずつにつけて、外側Panelコントローラーをも持つ
public class CommandButtonContainerController : MonoBehaviour
{
    public Button commandButton;

    [SerializeField]
    private Sprite trueArrow;
    [SerializeField]
    private Sprite falseArrow;

    //表示貢献に使うリスト
    //真・偽の矢印を格納。自分以外の参照はありえるから公開しておく
    public List<Image> ArrowImageList = new List<Image>();

    //自分の番号を持つ
    public int[] number = new int[2];

    //表示用の値
    public int currentTrueArrow;
    public int currentFalseArrow;

    /// <summary>
    /// Both arrows start at -1, no arrow, before SetNumber or InitSet run; values 0 to 7 index
    /// ArrowImageList.
    /// </summary>
    private void Awake()
    {
        currentTrueArrow = -1;
        currentFalseArrow = -1;
    }

    public void SetNumber(int[] _number)
    {
        // The array is stored by reference, not copied, so a later change to it by the caller
        // moves this block.
        number = _number;

        foreach (Transform childTransform in transform)
        {
            if ("Arrow" == childTransform.tag)
            {
                //四辺の矢印をListに追加し、Imageを無効化する
                childTransform.GetComponent<Image>().enabled = false;
                ArrowImageList.Add(childTransform.GetComponent<Image>());
            }
        }
    }

    /// <summary>
    /// 矢印の向りを削除する
    /// </summary>
    public void DeleteArrow()
    {
        // Images are hidden before the indices are cleared, since -1 no longer says which image to
        // hide.
        if (currentTrueArrow >= 0)
        {
            ArrowImageList[currentTrueArrow].enabled = false;
        }
        if (currentFalseArrow >= 0)
        {
            ArrowImageList[currentFalseArrow].enabled = false;
        }
        currentTrueArrow = -1;
        currentFalseArrow = -1;
    }

    //初期状態では矢印必須のブロックだったので設定
    public void InitSet(CommandButtonContainerController[,] _buttonListContainerList)
    {
        // Either call may be refused and leave -1, for example the true arrow when the second
        // coordinate is already the last one, or when a neighbour set up earlier already points
        // here; so the order in which containers run InitSet matters.
        SetArrow(2, true, _buttonListContainerList);
        SetArrow(4, false, _buttonListContainerList);
    }

    //引数が範囲外ならTrueを返す
    private bool IsOutOfRange(int _y, int _x)
    {
        if(_y < 0 || _x < 0 || _y >= AI.BLOCK_LINE_MAX || _x >= AI.BLOCK_ROW_MAX)
        {
            return true;
        }
        return false;
    }

    //引数の位置のブロックの矢印が自分を指しているかチェックする
    private bool IsCconflict(int _y, int _x, CommandButtonContainerController[,] _buttonListContainerList)
    {
        if (IsOutOfRange(_y, _x))
        {
            return false;
        }

        // Offset of that block's true arrow added to its position; an unset arrow gives {0,0} and
        // so targets that block itself.
        int[] T_Number = new int[2] { _y + GetArrow2D(_buttonListContainerList[_y,_x].currentTrueArrow)[0],
            _x + GetArrow2D(_buttonListContainerList[_y, _x].currentTrueArrow)[1] };
        if (number[0] == T_Number[0] && number[1] == T_Number[1])
        {
            return true;
        }
        int[] F_Number = new int[2] { _y + GetArrow2D(_buttonListContainerList[_y, _x].currentFalseArrow)[0],
            _x + GetArrow2D(_buttonListContainerList[_y, _x].currentFalseArrow)[1] };
        if (number[0] == F_Number[0] && number[1] == F_Number[1])
        {
            return true;
        }

        return false;
    }

    public void SetNewArrow(int _n, bool _flag, CommandButtonContainerController[,] _buttonListContainerList)
    {
        // Hide the old image first, because SetArrow may set -1 and return without touching any
        // image. An image that both arrows share stays, as the other arrow still uses it.
        if(_flag && currentTrueArrow >= 0 && currentTrueArrow != currentFalseArrow)
        {
            ArrowImageList[currentTrueArrow].enabled = false;
        }
        else if (!_flag && currentFalseArrow >= 0 && currentFalseArrow != currentTrueArrow)
        {
            ArrowImageList[currentFalseArrow].enabled = false;
        }

        SetArrow(_n, _flag, _buttonListContainerList);
    }

    private void SetArrow(int _position, bool _flag, CommandButtonContainerController[,] _buttonListContainerList)
    {
        // A negative _position maps to {0,0}, so the target is this block; the conflict check then
        // refuses it whenever either own arrow is -1, and otherwise the negative value is stored,
        // so the arrow ends negative either way.
        int t_y = number[0] + GetArrow2D(_position)[0];
        int t_x = number[1] + GetArrow2D(_position)[1];

        //f - 範囲外　または　重なっている（矢印が相互にあっていたり、矢印の先に自分がいたら）
        if (IsOutOfRange(t_y,t_x) || IsCconflict(t_y,t_x,_buttonListContainerList))
        {
            if (_flag)
            {
                currentTrueArrow = -1;
            }
            else
            {
                currentFalseArrow = -1;
            }
            return;
        }


        if (_flag)
        {
            if (_position < 0)
            {
                currentTrueArrow = _position;
                return;
            }
            ArrowImageList[_position].enabled = true;
            // When true and false use the same direction they share one image, and its sprite is
            // whichever arrow was set last.
            ArrowImageList[_position].sprite = trueArrow;
            currentTrueArrow = _position;
        }
        else
        {
            if (_position < 0)
            {
                currentFalseArrow = _position;
                return;
            }
            ArrowImageList[_position].enabled = true;
            ArrowImageList[_position].sprite = falseArrow;
            currentFalseArrow = _position;
        }

        //矢印が両方正常な値だったら消えないようにする
        if(currentTrueArrow >= 0)
        {
            ArrowImageList[currentTrueArrow].enabled = true;
        }
        if (currentFalseArrow >= 0)
        {
            ArrowImageList[currentFalseArrow].enabled = true;
        }
    }

    /// <summary>
    /// Returns the offset of the current true or false arrow; an unset arrow gives {0,0}.
    /// </summary>
    public int[] GetArrow2D(bool _flag)
    {
        int p = 0;
        if (_flag)
        {
            p = currentTrueArrow;
        }
        else
        {
            p = currentFalseArrow;
        }

        return GetArrow2D(p);
    }
    /// <summary>
    /// Index 5 from (2,3) gives {1,-1} and target (3,2); indices outside 0 to 7 give {0,0}.
    /// </summary>
    private int[] GetArrow2D(int _position)
    {
        switch (_position)
        {
            //左
            case 0:
                return new int[2] { -1, 0};
            //左上
            case 1:
                return new int[2] { -1, 1 };
            //上
            case 2:
                return new int[2] { 0, 1 };
            //右上
            case 3:
                return new int[2] { 1, 1 };
            //右
            case 4:
                return new int[2] { 1, 0 };
            //右下
            case 5:
                return new int[2] { 1, -1 };
            //下
            case 6:
                return new int[2] { 0, -1 };
            //左下
            case 7:
                return new int[2] { -1, -1 };
            default:
                return new int[2] { 0, 0};
        }
    }

}
