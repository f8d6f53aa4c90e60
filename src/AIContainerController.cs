/*
 * Builds and drives the grid of command buttons for an AI. It instantiates one container per cell
 * and paints each button from the AI's block at that cell: the label, a colour by block type, and
 * true/false arrows for if blocks. It also routes clicks on the grid to the setting panels. Init
 * must run first, since it allocates ButtonList and ButtonListContainer, which AIView, the click
 * subscriptions and every other method index. currentBlock holds the selected cell and is shared
 * by the click handlers, the move panel and the four setting controllers. In move mode the eight
 * move buttons shift the selected block one cell by copying it to the target and clearing the
 * source.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
/**
 * @brief AIContainerControllerはCraftSceneのAIを管理するクラスです。内部でUIの操作から行い、AIの命令ブロックが配置されている格子（CommandButtonContainer）をボタンに表示しています
 */
public class AIContainerController : MonoBehaviour {

    [SerializeField] CraftMainSystem mainSystem;
    [SerializeField] GameObject BlockTablePanel;
    [SerializeField] SettingPanelController settingPanelController;
    [SerializeField] CommandSettingController commandSettingController;
    [SerializeField] ArrowSettingController arrowSettingController;
    [SerializeField] ParamSettingController paramSettingController;
    /// <summary>
    /// Panel holding the eight direction buttons; it is shown only in move mode, centred on the
    /// selected cell's container.
    /// </summary>
    public GameObject movePanel;
    [SerializeField] Button UpButton;
    [SerializeField] Button DownButton;
    [SerializeField] Button RightButton;
    [SerializeField] Button LeftButton;
    [SerializeField] Button UpLightButton;
    [SerializeField] Button DownRightButton;
    [SerializeField] Button DownLeftButton;
    [SerializeField] Button UpLeftButton;

    /// <summary>
    /// Indexed [line, row] like the AI's block list; each entry is the commandButton of the
    /// container at the same index in ButtonListContainer.
    /// </summary>
    public Button[,] ButtonList;
    public CommandButtonContainerController[,] ButtonListContainer;
    /// <summary>
    /// The AI whose blocks are shown; every click handler reads this field when it runs, so
    /// ResetBlockList swapping it takes effect without new subscriptions.
    /// </summary>
    AI AIObject;
    /// <summary>
    /// Toggled by ChangeMoveMode; while true, clicking an occupied cell opens the move panel
    /// instead of a setting panel.
    /// </summary>
    public bool MoveMode = false;
    //ブロックのボタンの色データ
    public Color BLOCK_RED = new Color(1f, 0.47843137f, 0.47843137f, 1f);
    public Color BLOCK_BLUE = new Color(0.47843137f, 0.47843137f, 1f, 1f);
    public Color BLOCK_YELLOW = new Color(1f, 1f, 0.78431374f, 1f);
    /// <summary>
    /// BLOCK_YELLOW marks the selected cell and is not a block colour; SetButtonListColor only ever
    /// paints red, blue or white, so any repaint by type removes the selection mark.
    /// </summary>
    public Color BLOCK_WHITE = new Color(1f, 1f, 1f, 1.0f);
    /// <summary>
    /// Selected cell as {line, row}, i.e. {y, x}; direction offsets elsewhere use the same order,
    /// so {-1, 0} is up.
    /// </summary>
    int[] currentBlock = { 0, 0 };

    /**
     * @brief コンテナコントローラーを初期化するメソッドです。内部でUIのサイズを4,5行で作りなおしています。
     */
    public void Init(AI _ai)
    {
        // Order matters: the arrays must exist before SettingBlock fills them, and AIView and
        // EventSetting both index the filled arrays.
        AIObject = _ai;
        ButtonListContainer = new CommandButtonContainerController[AI.BLOCK_LINE_MAX, AI.BLOCK_ROW_MAX];
        ButtonList = new Button[AI.BLOCK_LINE_MAX, AI.BLOCK_ROW_MAX];
        SettingBlock(AI.BLOCK_LINE_MAX, AI.BLOCK_ROW_MAX);
        AIView(AIObject);
        EventSetting();
        ViewMovePanel(false);
    }

    /**
     * @brief 移動パネルを表示するかどうか切り替えるメソッドです。
     */
    void ViewMovePanel(bool _bool)
    {
        // Showing the panel also recomputes which direction buttons are visible for the current
        // cell.
        movePanel.SetActive(_bool);
        if(_bool == true)
        {
            MoveButtonViewManage();
        }
    }

    /**
     * @brief 移動パネルの各ボタンの表示状態を決めるメソッドです
     */
    void MoveButtonViewManage()
    {
        // All eight buttons are enabled first, then those whose step would leave the grid are
        // hidden, with 0 and 3 taken as the first and last line and 0 and 4 as the first and last
        // row. Example: at {0, 4} the up, up-right and up-left buttons go for the top edge and
        // right, up-right and down-right for the right edge, leaving down, left and down-left.
        UpButton.gameObject.SetActive(true);
        DownButton.gameObject.SetActive(true);
        RightButton.gameObject.SetActive(true);
        LeftButton.gameObject.SetActive(true);
        UpLightButton.gameObject.SetActive(true);
        DownRightButton.gameObject.SetActive(true);
        DownLeftButton.gameObject.SetActive(true);
        UpLeftButton.gameObject.SetActive(true);
        if (currentBlock[0] == 0)
        {
            UpButton.gameObject.SetActive(false);
            UpLightButton.gameObject.SetActive(false);
            UpLeftButton.gameObject.SetActive(false);
        }
        if (currentBlock[0] == 3)
        {
            DownButton.gameObject.SetActive(false);
            DownRightButton.gameObject.SetActive(false);
            DownLeftButton.gameObject.SetActive(false);
        }
        if (currentBlock[1] == 4)
        {
            RightButton.gameObject.SetActive(false);
            UpLightButton.gameObject.SetActive(false);
            DownRightButton.gameObject.SetActive(false);
        }
        if (currentBlock[1] == 0)
        {
            LeftButton.gameObject.SetActive(false);
            DownLeftButton.gameObject.SetActive(false);
            UpLeftButton.gameObject.SetActive(false);
        }
    }

    /**
     * @brief AIのブロックリストからアクションブロックはアクション命令内容を、効果ブロックは分岐条件を読み込んで記入し、効果ブロックを表現する矢印を作成するメソッドです。
     */
    public void AIView(AI _ai)
    {
        // Each cell is read from AIObject, not from the parameter.
        for (int i = 0; i < AI.BLOCK_LINE_MAX; i++)
        {
            for (int j = 0; j < AI.BLOCK_ROW_MAX; j++)
            {
                BlockBase block = AIObject.GetBlockList(i, j);
                string text = block.GetLabel();
                ButtonList[i, j].GetComponent<CommandButtonView>().SetText(text);
                if (block.type == "IfBlock")//一旦配置されているコマンドが効果ブロックであれば
                {
                    IfBlock ifBlock = (IfBlock)block;//キャストして
                    // The stored arrow is an offset such as {0, 1}; GetArrowLiner turns it into
                    // the direction index the container draws.
                    ButtonListContainer[i, j].SetNewArrow(GetArrowLiner(ifBlock.trueArrow), true, ButtonListContainer);//矢印を生成する
                    ButtonListContainer[i, j].SetNewArrow(GetArrowLiner(ifBlock.falseArrow), false, ButtonListContainer);
                }
                else
                {
                    // Non-if cells get -1 for both arrows, the same value GetArrowLiner returns
                    // when no direction matches.
                    ButtonListContainer[i, j].SetNewArrow(-1, true, ButtonListContainer);
                    ButtonListContainer[i, j].SetNewArrow(-1, false, ButtonListContainer);
                }
                SetButtonListColor(new int[] { i, j });//ブロック生成時の色ぬり
            }
        }
    }

    /**
     * @brief モード切替ボタンを押したときモードチェンジを反映させるメソッドです。
     */
    public void ChangeMoveMode()
    {
        MoveMode = !MoveMode;
        // Leaving move mode hides the panel and repaints the selected cell by its type, which
        // drops its yellow mark.
        if (MoveMode == false)
        {
            ViewMovePanel(false);
            SetButtonListColor(currentBlock);
        }
        else
        {
            HidePanels();
            // An empty selected cell is repainted white here, so the yellow check below fails and
            // the panel stays hidden; the panel opens only when the selection is an occupied,
            // still-highlighted cell.
            if(AIObject.GetBlockList(currentBlock[0],currentBlock[1]).type=="BlockBase")
            {
                SetButtonListColor(currentBlock);
            }
            if(ButtonList[currentBlock[0], currentBlock[1]].GetComponent<Image>().color == BLOCK_YELLOW)
            {
                MoveMovePanel(currentBlock);
                ViewMovePanel(true);
            }
        }
    }

    /**
     * @brief 移動パネルを移動させるメソッドです。
     */
    void MoveMovePanel(int[] _position)
    {
        // The panel is centred on the container of currentBlock.
        movePanel.transform.position = ButtonListContainer[currentBlock[0], currentBlock[1]].transform.position;
    }

    /**
     * @brief ブロックの色替えをするメソッドです
     */
    public void SetButtonListColor(int[] _position)
    {
        // Colour follows the model's block type string: "ActionBlock" is blue, "IfBlock" red, and
        // any other type, including an empty "BlockBase", white.
        string type = AIObject.GetBlockList(_position[0], _position[1]).type;
        if (type == "ActionBlock")
        {
            ButtonList[_position[0], _position[1]].GetComponent<Image>().color = BLOCK_BLUE;
        }
        else if (type == "IfBlock")
        {
            ButtonList[_position[0], _position[1]].GetComponent<Image>().color = BLOCK_RED;
        }
        else
        {
            ButtonList[_position[0], _position[1]].GetComponent<Image>().color = BLOCK_WHITE;
        }
    }

    /**
     * @brief 矢印ブロックのリストの添え字を割り出すメソッドです
     */
    int GetArrowLiner(int[] _arrow)
    {
        // Offsets {line, row} map clockwise from up: up 0, up-right 1, right 2, down-right 3, down
        // 4, down-left 5, left 6, up-left 7. Example: {1, -1} gives 5; {0, 0} or any component
        // beyond ±1 gives -1.
        if (_arrow[0] == -1 && _arrow[1] == 0) return 0;
        if (_arrow[0] == -1 && _arrow[1] == 1) return 1;
        if (_arrow[0] == 0 && _arrow[1] == 1) return 2;
        if (_arrow[0] == 1 && _arrow[1] == 1) return 3;
        if (_arrow[0] == 1 && _arrow[1] == 0) return 4;
        if (_arrow[0] == 1 && _arrow[1] == -1) return 5;
        if (_arrow[0] == 0 && _arrow[1] == -1) return 6;
        if (_arrow[0] == -1 && _arrow[1] == -1) return 7;
        return -1;
    }

    /**
     * @brief 全てのボタン動作を記入するメソッドです。
     */
    void EventSetting()
    {
        // The grid buttons are subscribed first; then each direction button calls MoveBlock with
        // its {line, row} offset.
        PushBlockListButton();

        UpButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushUpButton();
        });
        DownButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushDownButton();
        });
        RightButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushRightButton();
        });
        LeftButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushLeftButton();
        });
        UpLightButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushUpLightButton();
        });
        DownRightButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushDownRightButton();
        });
        DownLeftButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushDownLeftButton();
        });
        UpLeftButton.OnClickAsObservable().Subscribe(_ =>
        {
            PushUpLeftButton();
        });
    }

    /**
     * @brief 移動パネルのボタンに動作を持たせるメソッドです。
     */
    void PushUpButton()
    {
        // Up is {-1, 0} because the first index is the line and lines grow downward.
        MoveBlock(currentBlock, new int[] { -1, 0 });
    }

    void PushDownButton()
    {
        MoveBlock(currentBlock, new int[] { 1, 0 });
    }

    void PushRightButton()
    {
        MoveBlock(currentBlock, new int[] { 0, 1 });
    }

    void PushLeftButton()
    {
        MoveBlock(currentBlock, new int[] { 0, -1 });
    }

    void PushUpLightButton()
    {
        MoveBlock(currentBlock, new int[] { -1, 1 });
    }

    void PushDownRightButton()
    {
        MoveBlock(currentBlock, new int[] { 1, 1 });
    }

    void PushDownLeftButton()
    {
        MoveBlock(currentBlock, new int[] { 1, -1 });
    }

    void PushUpLeftButton()
    {
        MoveBlock(currentBlock, new int[] { -1, -1 });
    }

    void MoveBlock(int[] _position, int[] _direction)
    {
        // The target cell is not bounds-checked here; only directions that MoveButtonViewManage
        // left visible can reach this method.
        Debug.Log("(" + _position[0] + "," + _position[1] + ")のブロックを(" + _direction[0] + "," + _direction[1] + ")方向に動かす");
        int[] nextPosition = new int[] { _position[0] + _direction[0], _position[1] + _direction[1] };
        // A move only lands on an empty cell; any occupied target stops the move with nothing
        // changed.
        if (AIObject.GetBlockList(nextPosition[0], nextPosition[1]).type != "BlockBase")
        {
            Debug.Log("すでにブロックがあります");
            return;
        }
        BlockBase thisBlock = AIObject.GetBlockList(_position[0], _position[1]);
        string th = thisBlock.type;
        if (th == "ActionBlock")
        {
            ActionBlock aBlock = (ActionBlock)thisBlock;
            // SetActionBlock stores the same block object at the target and clears any arrows on
            // that container.
            SetActionBlock(nextPosition[0], nextPosition[1], aBlock);
        }
        if (th == "IfBlock")
        {
            IfBlock iBlock = (IfBlock)thisBlock;
            Debug.Log(iBlock.trueArrow[0] + "," + iBlock.trueArrow[1]);
            Debug.Log(iBlock.trueArrow[0] + "," + iBlock.trueArrow[1]);
            // SetIfBlock may give the target container default arrows, so the block's own offsets
            // are drawn right after. The offsets are reused unchanged, so each arrow keeps its
            // direction relative to the new cell.
            SetIfBlock(nextPosition[0], nextPosition[1], iBlock);
            ButtonListContainer[nextPosition[0], nextPosition[1]].SetNewArrow(GetArrowLiner(iBlock.trueArrow), true, ButtonListContainer);//矢印を生成する
            ButtonListContainer[nextPosition[0], nextPosition[1]].SetNewArrow(GetArrowLiner(iBlock.falseArrow), false, ButtonListContainer);
        }
        // The source is cleared only after the block is stored at the target; clearing repaints
        // the old cell white and removes its arrows.
        DeleteBlock(_position[0], _position[1]);
        // Selecting the target paints it yellow and tells the setting controllers about the new
        // cell. The move panel then follows the block, and its buttons are recomputed for the new
        // edges.
        SetCurrentBlockNumber(nextPosition[0], nextPosition[1]);
        settingPanelController.gameObject.SetActive(false);
        MoveMovePanel(currentBlock);
        MoveButtonViewManage();
    }

    /// <summary>
    /// True when a line index falls outside 0 to BLOCK_LINE_MAX - 1.
    /// </summary>
    bool IsOutOfLine(int _y)
    {
        if(_y<0 || _y >= AI.BLOCK_LINE_MAX)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when a row index falls outside 0 to BLOCK_ROW_MAX - 1.
    /// </summary>
    bool IsOutOfRow(int _x)
    {
        if(_x<0 || _x >= AI.BLOCK_ROW_MAX)
        {
            return true;
        }
        return false;
    }

    /**
     * @brief 移動させるブロックが双方向の矢印をもっているときにその矢印を現在のブロックから動かせるかどうか判断し、動かすメソッドです。
     */
    void MoveArrowFromBlock(int[] _position,int[] _direction,ref IfBlock _ib)
    {
        // Both results start as copies of the current offsets, so an arrow whose end is off the
        // grid or on an empty cell keeps its offset.
        int[] nextTrueArrow = new int[] { _ib.trueArrow[0], _ib.trueArrow[1] };
        int[] nextFalseArrow = new int[] { _ib.falseArrow[0], _ib.falseArrow[1] };
        if (IsOutOfRange(new int[] { _position[0] + _ib.trueArrow[0], _position[1] + _ib.trueArrow[1] }))
        {
            //一時的ないち
            nextTrueArrow = new int[] { _ib.trueArrow[0], _ib.trueArrow[1] };
        }
        else
        {
            BlockBase pointedBlock = AIObject.GetBlockList(_position[0] + _ib.trueArrow[0], _position[1] + _ib.trueArrow[1]);
            if(pointedBlock.type != "BlockBase")
            {
                // If the arrow ends on an occupied cell, subtracting the move keeps it aimed at
                // that same cell from the new position. Example: arrow {1, 0} and move {0, 1} give
                // {1, -1}, which from the new cell still reaches the old target.
                nextTrueArrow = new int[] { _ib.trueArrow[0]-_direction[0], _ib.trueArrow[1]-_direction[1] };
            }
            if(nextTrueArrow[0] == 0 && nextTrueArrow[1] == 0)
            {
                // A zero offset would point at the block itself; the true arrow then falls back to
                // right {0, 1}, as the false arrow falls back to down {1, 0} below.
                nextTrueArrow = new int[] { 0, 1 };
            }
            Debug.Log("nextTrueArrow:" + nextTrueArrow[0] + "," + nextTrueArrow[1]);
        }
        if (IsOutOfRange(new int[] { _position[0] + _ib.falseArrow[0], _position[1] + _ib.falseArrow[1] }))
        {
            //一時的なち
            //設定場所を外しているので
            nextFalseArrow = new int[] { _ib.falseArrow[0], _ib.falseArrow[1] };
        }
        else
        {
            BlockBase pointedBlock = AIObject.GetBlockList(_position[0] + _ib.falseArrow[0], _position[1] + _ib.falseArrow[1]);
            if (pointedBlock.type != "BlockBase")
            {
                nextFalseArrow = new int[] { _ib.falseArrow[0] - _direction[0], _ib.falseArrow[1] - _direction[1] };
            }
            if (nextFalseArrow[0] == 0 && nextFalseArrow[1] == 0)
            {
                nextFalseArrow = new int[] { 1, 0 };
            }
        }
        for(int i = 0; i < nextTrueArrow.Length; i++)
        {
            // Components pushed to ±2 are cut back to ±1 by sign, so every arrow stays one cell
            // long. Example: {0, 2} becomes {0, 1}.
            if (Mathf.Abs(nextTrueArrow[i]) > 1)
            {
                nextTrueArrow[i] = (int)Mathf.Sign(nextTrueArrow[i]);
            }
            if(Mathf.Abs(nextFalseArrow[i]) > 1)
            {
                nextFalseArrow[i] = (int)Mathf.Sign(nextFalseArrow[i]);
            }
        }
        // Only the block's arrow data is changed here; nothing is redrawn or written back to the
        // AI.
        _ib.SetArrow(nextTrueArrow, nextFalseArrow);
    }

    /// <summary>
    /// Scans the eight neighbours of _position for if blocks whose true or false arrow ends there
    /// and adds _direction to those arrows so they follow a block moved from _position. Example: a
    /// neighbour at {1, 1} with arrow {0, 1} ends at {1, 2}; with move {1, 0} it becomes {1, 1},
    /// ending at {2, 2}. Sums beyond ±1 are cut back by sign, so {0, 1} plus {0, 1} stays {0, 1}.
    /// </summary>
    void MoveArrowToBlock(int[] _position,int[] _direction)
    {
        //これからおけるおき場を探して矢印の方向を変える
        List<int[]> SurroundIndex = new List<int[]>()
        {
            new int[]{0,1},
            new int[]{1,1},
            new int[]{1,0},
            new int[]{1,-1},
            new int[]{0,-1},
            new int[]{-1,-1},
            new int[]{-1,0},
            new int[]{-1,1}
        };
        for (int i = 0; i < SurroundIndex.Count; i++)
        {
            int[] neighbour = new int[] { _position[0] + SurroundIndex[i][0], _position[1] + SurroundIndex[i][1] };
            if (IsOutOfRange(neighbour))
            {
                continue;
            }
            BlockBase block = AIObject.GetBlockList(neighbour[0], neighbour[1]);
            if (block.type != "IfBlock")
            {
                continue;
            }
            IfBlock ifBlock = (IfBlock)block;
            int[] trueEnd = new int[] { neighbour[0] + ifBlock.trueArrow[0], neighbour[1] + ifBlock.trueArrow[1] };
            int[] falseEnd = new int[] { neighbour[0] + ifBlock.falseArrow[0], neighbour[1] + ifBlock.falseArrow[1] };
            int[] trueArrow = new int[] { ifBlock.trueArrow[0], ifBlock.trueArrow[1] };
            int[] falseArrow = new int[] { ifBlock.falseArrow[0], ifBlock.falseArrow[1] };
            if (trueEnd[0] == _position[0] && trueEnd[1] == _position[1])
            {
                trueArrow[0] += _direction[0];
                trueArrow[1] += _direction[1];
            }
            if (falseEnd[0] == _position[0] && falseEnd[1] == _position[1])
            {
                falseArrow[0] += _direction[0];
                falseArrow[1] += _direction[1];
            }
            for (int j = 0; j < trueArrow.Length; j++)
            {
                if (Mathf.Abs(trueArrow[j]) > 1)
                {
                    trueArrow[j] = (int)Mathf.Sign(trueArrow[j]);
                }
                if (Mathf.Abs(falseArrow[j]) > 1)
                {
                    falseArrow[j] = (int)Mathf.Sign(falseArrow[j]);
                }
            }
            // Every neighbouring if block is saved, redrawn and stored back into the AI, even when
            // neither of its arrows changed.
            ifBlock.SetArrow(trueArrow, falseArrow);
            ButtonListContainer[neighbour[0], neighbour[1]].SetNewArrow(GetArrowLiner(trueArrow), true, ButtonListContainer);
            ButtonListContainer[neighbour[0], neighbour[1]].SetNewArrow(GetArrowLiner(falseArrow), false, ButtonListContainer);
            AIObject.SetIfBlock(neighbour[0], neighbour[1], ifBlock);
        }
    }


    /**
     * @brief 自分のブロックから見てどの方向に効果ブロックがあるか探すメソッドです
     */
    List<int[]> GetArrowListOfDirectionToMe(int[] _position)
    {
        // Collects the offsets, as seen from each neighbouring if block, of every arrow ending at
        // _position. One block can add two entries if both its arrows end there, and the list is
        // empty when none do.
        List<int[]> endPositionList = new List<int[]>();
        List<int[]> SurroundIndex = new List<int[]>()
        {
            new int[]{0,1},
            new int[]{1,1},
            new int[]{1,0},
            new int[]{1,-1},
            new int[]{0,-1},
            new int[]{-1,-1},
            new int[]{-1,0},
            new int[]{-1,1}
        };
        for (int i = 0; i < SurroundIndex.Count; i++)
        {
            int[] neighbour = new int[] { _position[0] + SurroundIndex[i][0], _position[1] + SurroundIndex[i][1] };
            if (neighbour[0] < 0 || neighbour[0] >= AI.BLOCK_LINE_MAX || neighbour[1] < 0 || neighbour[1] >= AI.BLOCK_ROW_MAX)
            {
                continue;
            }
            BlockBase nextBlock = AIObject.GetBlockList(neighbour[0], neighbour[1]);
            if (nextBlock.type != "IfBlock")
            {
                continue;
            }
            IfBlock ib = (IfBlock)nextBlock;
            int[] trueEnd = new int[] { neighbour[0] + ib.trueArrow[0], neighbour[1] + ib.trueArrow[1] };
            int[] falseEnd = new int[] { neighbour[0] + ib.falseArrow[0], neighbour[1] + ib.falseArrow[1] };
            if (trueEnd[0] == _position[0] && trueEnd[1] == _position[1])
            {
                endPositionList.Add(new int[] { ib.trueArrow[0], ib.trueArrow[1] });
            }
            if (falseEnd[0] == _position[0] && falseEnd[1] == _position[1])
            {
                endPositionList.Add(new int[] { ib.falseArrow[0], ib.falseArrow[1] });
            }
        }
        return endPositionList;
    }

    /**
     * @brief 効果ブロックの設定をAIに反映させるメソッドです。
     */
    public void SetIfBlock(int _y, int _x, IfBlock _ib)
    {
        string text = _ib.GetLabel();
        // A "wait" label is shown as blank; any other label, including "none", is shown as is.
        if (text == string.Empty||text=="wait") text = string.Empty;
        ButtonList[_y, _x].GetComponent<CommandButtonView>().SetText(text);

        // A "none" label turns the cell back into an empty block and removes its arrows instead of
        // storing the if block.
        if (text == "none")
        {
            AIObject.SetBlockBase(_y, _x);
            ButtonListContainer[_y, _x].DeleteArrow();
        }
        else
        {
            AIObject.SetIfBlock(_y, _x, _ib);
            // A container with either arrow index below zero, e.g. a cell that was empty or held
            // an action block, gets its default arrows from InitSet.
            if (ButtonListContainer[_y, _x].currentTrueArrow < 0 || ButtonListContainer[_y, _x].currentFalseArrow < 0)
            {
                ButtonListContainer[_y, _x].InitSet(ButtonListContainer);
            }
        }
        SetButtonListColor(new int[] { _y, _x });
    }

    /**
     * @brief アクションブロックの設定をAIに反映させるメソッドです。
     */
    public void SetActionBlock(int _y, int _x, ActionBlock _ab)
    {
        string text = _ab.GetLabel();
        ButtonList[_y, _x].GetComponent<CommandButtonView>().SetText(text);
        // An empty label means no action was chosen, so the cell is stored as empty; either way,
        // action cells carry no arrows.
        if (text == string.Empty)
        {
            AIObject.SetBlockBase(_y, _x);
        }
        else
        {
            AIObject.SetActionBlock(_y, _x, _ab);
        }
        ButtonListContainer[_y, _x].DeleteArrow();
        SetButtonListColor(new int[] { _y, _x });
    }

    /**
     * @brief 現在選択しているブロックを反映させるメソッドです。内部でSettingPanelControllerのブロック番号を更新しています。
     */
    void SetCurrentBlockNumber(int _y, int _x)
    {
        // Only the new cell is painted yellow; the old cell keeps its yellow until a caller
        // repaints it, e.g. with ResetCommandButtonColor or SetButtonListColor.
        currentBlock[0] = _y;
        currentBlock[1] = _x;
        // GetComponentInChildren also searches the button's own GameObject before its children.
        ButtonList[_y, _x].GetComponentInChildren<Image>().color = BLOCK_YELLOW;
        settingPanelController.SetCurrentBlockNumber(_y, _x);
        commandSettingController.SetCurrentBlockNumber(_y, _x);
        arrowSettingController.SetCurrentBlockNumber(_y, _x);
        paramSettingController.SetCurrentBlockNumber(_y, _x);
    }

    bool IsOutOfRange(int[] _position)
    {
        // True when either index of a {line, row} pair falls outside the grid.
        if (_position[0] < 0 || _position[1] < 0 || _position[0] >= AI.BLOCK_LINE_MAX || _position[1] >= AI.BLOCK_ROW_MAX) return true;
        return false;
    }

    /**
     * @brief AIのブロック配置リストのボタンを押したときの動作を記録するメソッドです。
     */
    void PushBlockListButton()
    {
        // The tutorial check runs once, when Init subscribes the buttons, so the chosen handlers
        // stay for the grid's lifetime.
        if (!User.IsTutorialFinished) 
        {//チュートリアルで、ブロック設定まで終わっていないとき
            Debug.Log("tutorial");
            int tutorial_y = 0;//チュートリアル用のコマンドブロックのバインド
            int tutorial_x = 0;
            for (int i = 0; i < AI.BLOCK_LINE_MAX; i++)
            {
                for (int j = 0; j < AI.BLOCK_ROW_MAX; j++)
                {
                    // Per-iteration copies are captured because a for loop's i and j are single
                    // variables; lambdas capturing them would all see their final values.
                    int y = i;
                    int x = j;
                    if (i == tutorial_y && j == tutorial_x)
                    {
                        ButtonList[i, j].OnClickAsObservable().Subscribe(_ =>
                        {
                            // Clicks are ignored until mainSystem reports the first tutorial text,
                            // on this branch and the one below.
                            if (!mainSystem.IsFirstTutorialText) return;
                            mainSystem.FinishTutorialClickEvent(1);
                            ResetCommandButtonColor();
                            SetCurrentBlockNumber(y, x);
                            mainSystem.PushBlockTutorial();
                            // The red hint outline, added by clicks on other cells, is removed
                            // once the tutorial cell is pressed.
                            Destroy(ButtonList[y, x].GetComponent<Outline>());
                            PushBlock(y, x);
                            mainSystem.HidetutorialPanel();//説明パネルを非表示にする
                        });
                    }
                    else
                    {
                        ButtonList[i, j].OnClickAsObservable().Subscribe(_ =>
                        {
                            if (!mainSystem.IsFirstTutorialText) return;
                            //説明画面を強調している
                            ResetCommandButtonColor();
                            SetCurrentBlockNumber(y, x);
                            // While the tutorial cell has no action block, clicking elsewhere adds
                            // a half-transparent red outline to it. The null check keeps repeated
                            // clicks from stacking outlines.
                            if (AIObject.GetBlockList(tutorial_y, tutorial_x).type != "ActionBlock" &&
                                ButtonList[tutorial_y, tutorial_x].gameObject.GetComponent<Outline>() == null)
                            {
                                Outline ol = ButtonList[tutorial_y, tutorial_x].gameObject.AddComponent<Outline>();
                                ol.effectColor = new Color(1f, 0f, 0f, 0.47843137f);
                                ol.effectDistance = new Vector2(2, 2);
                            }
                            // The command panel is closed, so off-target cells cannot be edited
                            // during the tutorial.
                            commandSettingController.gameObject.SetActive(false);
                        });
                    }
                }
            }
        }
        else
        {
            Debug.Log("not tutorial");
            for (int i = 0; i < AI.BLOCK_LINE_MAX; i++)
            {
                for (int j = 0; j < AI.BLOCK_ROW_MAX; j++)
                {

                    int y = i;
                    int x = j;
                    ButtonList[i, j].OnClickAsObservable().Subscribe(_ =>
                    {
                        // In move mode a click on an empty cell only unmarks the current selection
                        // and hides the move panel. currentBlock stays unchanged, so the old block
                        // remains the one the move buttons act on.
                        if (MoveMode)
                        {
                            if (AIObject.GetBlockList(y, x).type == "BlockBase")
                            {
                                SetButtonListColor(currentBlock);
                                ViewMovePanel(false);
                                return;
                            }
                        }
                        if (User.HelpBattleMode)
                        {
                            if (!mainSystem.IsFirstTutorialText) return;
                            // In help battle mode only one correct click is accepted: any later
                            // click, or a click on a cell other than the expected one, does
                            // nothing.
                            if (mainSystem.clickCount > 1) return;
                            int[] helpCorrectPosition = GetHelpBattleModeClickPosition();
                            if (y == helpCorrectPosition[0] && x == helpCorrectPosition[1])
                            {//正しいブロックが選ばれていたら
                                mainSystem.FinishTutorialClickEvent(1);
                            }
                            else return;
                        }
                        SetCurrentBlockNumber(y, x);
                        ResetCommandButtonColor();
                        
                        // ResetCommandButtonColor on the line above has just repainted this cell
                        // by its type, so the yellow selection is painted again here; ChangeMoveMode
                        // compares against BLOCK_YELLOW.
                        ButtonList[y, x].GetComponentInChildren<Image>().color = BLOCK_YELLOW;
                        PushBlock(y, x);
                    });
                }
            }
        }
    }

    int[] GetHelpBattleModeClickPosition()
    {
        // The expected cell depends on the current CPU id; id 0 and any unlisted id give {0, 0}.
        // Example: id 3 gives {1, 0}.
        int n = CPUDataBase.GetInstance().currentID;
        switch (n)
        {
            case 0:
            default:
                return new int[2] { 0, 0 };
            case 1:
                return new int[2] { 0,1 };
            case 2:
                return new int[2] { 0,1 };
            case 3:
                return new int[2] { 1,0 };
            case 4:
                return new int[2] { 0,1 };
        }
    }

    /**
     * @brief AIのブロック配置リストからブロックを押すと動く動作を記録するメソッドです。
     */
    public void PushBlock(int _y, int _x)
    {
        Debug.Log(AIObject.GetBlockList(_y, _x).type);
        // In move mode an occupied cell opens the move panel at currentBlock, which callers set to
        // the clicked cell before calling here; no setting panel opens.
        if (MoveMode)
        {
            if(AIObject.GetBlockList(_y, _x).type == "BlockBase")
            {
                return;
            }
            ViewMovePanel(true);
            MoveMovePanel(currentBlock);
            return;
        }
        else
        {
            HidePanels();
        }
        string whichType = AIObject.GetBlockList(_y, _x).type;
        if (whichType == "IfBlock")
        {
            var ifBlock = (IfBlock)AIObject.GetBlockList(_y, _x);
            // An if block whose second condition is "min_max" is routed as "IfBlockParam", so the
            // parameter variant of its menu opens.
            if (ifBlock.conditions[1] == "min_max") whichType += "Param";
        }
        if (whichType == "BlockBase")
        {
            commandSettingController.ViewThisPanel();
        }
        else if (whichType == "ActionBlock")
        {
            // Before the tutorial is finished an action block reopens the command panel rather
            // than its settings.
            if (User.IsTutorialFinished)
            {
                settingPanelController.ViewButton(whichType);
            }
            else
            {
                commandSettingController.ViewThisPanel();
            }
        }
        else
        {
            settingPanelController.ViewButton(whichType);
        }
    }

    /**
     * @brief コンポーネントのメニューを隠すメソッドです。
     */
    void HidePanels()
    {
        // Deactivates all four setting panels, so none stays open when another opens or move mode
        // starts.
        settingPanelController.gameObject.SetActive(false);
        commandSettingController.gameObject.SetActive(false);
        arrowSettingController.gameObject.SetActive(false);
        paramSettingController.gameObject.SetActive(false);
    }

    void ResetCommandButtonColor()
    {
        // Repaints every cell by its block type, which clears the yellow selection mark wherever
        // it is.
        for (int i = 0; i < AI.BLOCK_LINE_MAX; i++)
        {
            for (int j = 0; j < AI.BLOCK_ROW_MAX; j++)
            {
                SetButtonListColor(new int[] { i, j });
            }
        }
    }

    /**
     * @brief コマンドブロックのボタンを[4,5]に配置し格子をつくるメソッドです。内部でUIの生成をしています。
     */
    void SettingBlock(int _LINE_MAX,int _ROW_MAX)
    {
        // The prefab is loaded once and instantiated for each cell, line by line, so the panel's
        // children follow row-major order.
        GameObject commandButtonContainer = (GameObject)Resources.Load("Prefabs/Craft/CommandButtonContainer");
        for (int i = 0; i < _LINE_MAX; i++)
        {
            for (int j = 0; j < _ROW_MAX; j++)
            {
                GameObject cb = Instantiate(commandButtonContainer);
                cb.GetComponent<CommandButtonContainerController>().SetNumber(new int[] { i, j });
                // worldPositionStays false keeps the prefab's local layout under BlockTablePanel
                // instead of preserving its world position.
                cb.transform.SetParent(BlockTablePanel.transform, false);
                ButtonList[i, j] = cb.GetComponent<CommandButtonContainerController>().commandButton;
                ButtonListContainer[i, j] = cb.GetComponent<CommandButtonContainerController>();
            }
        }
    }

    /**
     * @brief ブロック配置リストを削除するメソッドです。
     */
    public void DeleteBlock(int _y, int _x)
    {
        // Clears the label, stores an empty block in the AI, paints the cell white and removes its
        // arrows.
        ButtonList[_y, _x].GetComponent<CommandButtonView>().SetText(string.Empty);
        AIObject.SetBlockBase(_y, _x);
        SetButtonListColor(new int[] { _y, _x });
        ButtonListContainer[_y, _x].DeleteArrow();
    }

    /**
     * @brief ブロック配置リストをリセットするメソッドです。
     */
    public void ResetBlockList(AI _ai)
    {
        Debug.Log(commandSettingController.ActionStringList[0].GetType().ToString());
        // The button grid and its subscriptions are kept; only the AI is swapped, redrawn, and
        // passed to the arrow and parameter controllers.
        AIObject = _ai;
        AIView(AIObject);
        Debug.Log(commandSettingController.ActionStringList[0].GetType().ToString());
        arrowSettingController.Reset(_ai);
        paramSettingController.Reset(_ai);
    }

}
