/*
 * Shows a picker panel where the player chooses an action block or a condition block for one cell
 * of an AI container grid. The constructor seeds default choice lists. Init then replaces them
 * according to tutorial state and the user's clear count, creates one prefab button per entry, and
 * subscribes click handlers with UniRx. SetCurrentBlockNumber records the target cell beforehand,
 * and a choice click either shows an explanation (teach mode) or writes the block into that cell
 * and hides the panel. Init must run before ViewThisPanel, because the handlers and colour
 * constants depend on the container controller it stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// MonoBehaviour behind the command choice panel; it keeps the target cell and the visible tab
/// between openings.
/// </summary>
public class CommandSettingController : MonoBehaviour
{
    /// <summary>
    /// Used only for tutorial flow: checking whether tutorial text has finished, hiding the
    /// tutorial panel, and showing the back button.
    /// </summary>
    [SerializeField] CraftMainSystem mainSystem;
    [SerializeField] Button ActionSelectButton;
    [SerializeField] Button IfSelectButton;

    [SerializeField] Button CloseButton;
    [SerializeField] Button TeachModeButton;
    /// <summary>
    /// Its TeachMode flag decides whether a choice click explains the block or places it.
    /// </summary>
    [SerializeField] public TeachModeController teachModeController;

    /// <summary>
    /// Overlay that is active only while teach mode is on.
    /// </summary>
    [SerializeField] GameObject BlackPanel;

    [SerializeField] GameObject ActionButtonParentPanel;
    /// <summary>
    /// Filled in SettingActionButton in list order, so button i always pairs with
    /// ActionStringList[i]; the click handlers depend on that index match.
    /// </summary>
    List<Button> ActionButtonList;

    /// <summary>
    /// Every branch of SettingPreCommadList reassigns this list, so the five defaults from the
    /// constructor are never what Init turns into buttons.
    /// </summary>
    [SerializeField] public List<ActionBlock> ActionStringList;


    [SerializeField] GameObject ConditionButtonParentPanel;
    List<Button> ConditionButtonList;
    /// <summary>
    /// SettingPreCommadList does not reassign this list in the tutorial branch, so the tutorial
    /// keeps the constructor's 13 conditions; their buttons are still built but the If tab is
    /// hidden.
    /// </summary>
    List<IfBlock> ConditionStringList;

    /// <summary>
    /// Opened after a condition whose second element is "min_max" is placed, so its range can be
    /// edited.
    /// </summary>
    [SerializeField] ParamSettingController paramSettingController;

    AIContainerController aIContainerController;
    /// <summary>
    /// Target cell in the container grid: index 0 holds y and index 1 holds x, and together they
    /// index ButtonListContainer. The default is [0,0] until SetCurrentBlockNumber is called.
    /// </summary>
    int[] currentBlock;

    /// <summary>
    /// Remembered so that ViewThisPanel reopens on the tab last shown.
    /// </summary>
    int currentPanel = 0;//0 : ActionPanel , 1 : IfPanel

    /// <summary>
    /// Singleton read in SettingPreCommadList for the clear count.
    /// </summary>
    User user;

    //コンストラクタ
    public CommandSettingController()
    {
        // The lists are created here so that the Setting methods and SelectButtonEventSetting can
        // add to them and loop over them.
        ActionButtonList = new List<Button>();
        ActionStringList = new List<ActionBlock>()
        {
            new ActionBlock("enemy", "attack"),
            new ActionBlock("enemy_soldier", "attack"),
            new ActionBlock("enemy_castle", "attack"),
            new ActionBlock("self", "guard"),
              new ActionBlock("self", "at_up")
        };

        // Button list for conditions, filled by SettingIfButton in the same index order as
        // ConditionStringList.
        ConditionButtonList = new List<Button>();


        //ifのものを配列で宣言することでコードを削減
        ConditionStringList = new List<IfBlock>()
        {
            new IfBlock("my_castle",new List<string> {"hp","castle",">","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                  new IfBlock("my_castle",new List<string> {"hp","castle","==","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                       new IfBlock("self",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                            new IfBlock("timer",new List<string> {"turn","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                 new IfBlock("enemy_soldier",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                      new IfBlock("my_castle",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                           new IfBlock("enemy_castle",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                              new IfBlock("self",new List<string> {"life","min_max","1","2"},new int[]{0,1},new int[]{1,0}),
                                                   new IfBlock("enemy_soldier",new List<string> {"life","min_max","1","2"},new int[]{0,1},new int[]{1,0}),
                                                    new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy","attack"},new int[]{0,1},new int[]{1,0}),
                                                          new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_soldier","attack"},new int[]{0,1},new int[]{1,0}),
                                                                new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_castle","attack"},new int[]{0,1},new int[]{1,0}),
                                                                      new IfBlock("enemy_soldier",new List<string> {"action","previous","self","guard"},new int[]{0,1},new int[]{1,0})

        };

        // Two slots for the y and x written by SetCurrentBlockNumber.
        currentBlock = new int[2];
        user = User.GetInstance();
    }

    /// <summary>
    /// 初期値設定
    /// </summary>
    /// <param name="_aIContainerController"></param>
    public void Init(AIContainerController _aIContainerController)
    {
        // Stored first because the Setting methods read its BLOCK_ colour constants.
        aIContainerController = _aIContainerController;

        // Must precede button creation, because the lists chosen here decide which buttons exist
        // and in what order.
        SettingPreCommadList();
        SettingActionButton();
        SettingIfButton();
        // Runs after both button lists are filled; SelectButtonEventSetting loops over them, so
        // calling it earlier would subscribe to nothing.
        EventSetting();

        // チュートリアルだった時の処理
        if (!User.IsTutorialFinished)
        {
            // With no close button in the tutorial, the player must pick a block to leave the
            // panel.
            CloseButton.gameObject.SetActive(false);
        }

        //teachmode設定
        teachModeController.gameObject.SetActive(false);
        // Both start hidden, matching TeachMode's initial state as the toggle in
        // PushTeachModeButton expects.
        BlackPanel.SetActive(false);
    }

    /// <summary>
    /// イベント設定
    /// </summary>
    void EventSetting()
    {
        //Actionの選択肢を表示
        ActionSelectButton.OnClickAsObservable()
            .Subscribe(_ => {
                PushActionSelectButton();
            });

        //Ifの選択肢を表示
        IfSelectButton.OnClickAsObservable()
            .Subscribe(_ => {
                PushIfSelectButton();
            });

        //閉じるボタン
        CloseButton.OnClickAsObservable()
        .Subscribe(_ => {
            PushCloseButton();
        });

        //TeachModeボタン
        TeachModeButton.OnClickAsObservable()
            .Subscribe(_ => {
                PushTeachModeButton();
            });

        //教えてくれる文章の消去ボタン
        teachModeController.CloseButton.OnClickAsObservable()
            .Subscribe(_ => {
                // Closing an explanation clears the yellow highlight left on the explained choice
                // button.
                ColorCommnadButton();
            });

        //選択肢から命令の削除
        SelectButtonEventSetting();
    }

    /// <summary>
    /// Flips teach mode. Entering it hides the close button, shows the overlay and changes the
    /// label; leaving it reverses these steps and resets the button colours.
    /// </summary>
    void PushTeachModeButton()
    {
        //TeachModeボタン設置
        teachModeController.TeachMode = !teachModeController.TeachMode;
        // The close button is visible only outside teach mode, so the panel cannot be closed
        // mid-explanation.
        ViewButton(!teachModeController.TeachMode);

        //色などの処理
        if (teachModeController.TeachMode)
        {
            BlackPanel.SetActive(true);
            TeachModeButton.GetComponentInChildren<Text>().text = "詳細モード中";
        }
        else
        {
            BlackPanel.SetActive(false);
            TeachModeButton.GetComponentInChildren<Text>().text = "詳細モード";
            // Removes any yellow highlight set by a click made in teach mode.
            ColorCommnadButton();
        }
    }

    //教えてくれるモード用に選択肢のボタンをそれぞれがデフォルトの色に戻す
    void ColorCommnadButton()
    {    
        // Restores the creation colours: red for conditions, blue for actions.
        // GetComponentInChildren also checks the button's own object first, so this can hit the
        // same Image tinted at creation.
        for (int i = 0; i < ConditionButtonList.Count; i++)
        { 
            ConditionButtonList[i].GetComponentInChildren<Image>().color = aIContainerController.BLOCK_RED;
        }

        for (int i = 0; i < ActionButtonList.Count; i++)
        { 
            ActionButtonList[i].GetComponentInChildren<Image>().color = aIContainerController.BLOCK_BLUE;
        }
    }

    /// <summary>
    /// 設置ボタンが押されたときの処理
    /// ー>機能を外部から呼び出す必要が出てきたから関数化。
    /// </summary>
    public void ViewButton(bool _bool)
    {
        // Only toggles the close button; PushTeachModeButton and outside callers share it.
        CloseButton.gameObject.SetActive(_bool);
    }

    //押された状態で開く
    public void ViewThisPanel()
    {
        //チュートリアルのときは、ActionBlockのみに設定する
        if (!User.IsTutorialFinished)
        {
            // In the tutorial the Action tab is forced and the tab switches and teach button are
            // hidden, so only action choices can be reached.
            PushActionSelectButton();
            ActionSelectButton.gameObject.SetActive(false);
            IfSelectButton.gameObject.SetActive(false);
            TeachModeButton.gameObject.SetActive(false);
        }
        //通常の時
        else
        {
            // Reopens on the tab recorded by PushActionSelectButton or PushIfSelectButton.
            if (currentPanel == 0)
            {
                PushActionSelectButton();
            }
            else
            {
                PushIfSelectButton();
            }
        }

        // Activated after the tab is set, so the panel never appears with the wrong tab showing.
        this.gameObject.SetActive(true);
    }


    //Actionのボタンの作成
    void SettingActionButton()
    {
        // One prefab instance per entry, in list order; with the tutorial list this creates a
        // single button.
        foreach (var value in ActionStringList)
        {

            var preObj = Resources.Load("Prefabs/Craft/ActionButton");
            var buttonObj = GameObject.Instantiate(preObj) as GameObject;
            // The button is given its ActionBlock so that it can display it.
            buttonObj.GetComponent<ActionBlockButton>().SetElement(value);
            buttonObj.GetComponent<Image>().color = aIContainerController.BLOCK_BLUE;
            // Passing false keeps the prefab's local layout values under the parent panel instead
            // of preserving its world position.
            buttonObj.transform.SetParent(ActionButtonParentPanel.transform, false);
            ActionButtonList.Add(buttonObj.GetComponent<Button>());

        }
    }

    //リストの命令アップデート
    void SettingPreCommadList()
    {
        // Chooses the offered blocks. The tutorial gets only a castle attack. Otherwise the clear
        // count unlocks more: 0 gives 3 actions and 3 conditions, 1 gives 4 and 8, 2 gives 5 and
        // 12, and any other value (3 or more, or negative) gives 5 and 14.
        if (User.IsTutorialFinished == false)
        {
            //Actionの選択肢を変える
            ActionStringList = new List<ActionBlock>()
            {
                 new ActionBlock("enemy_castle", "attack"),
            };
        }
        else
        {
            CPUDataBase cPUDataBase = CPUDataBase.GetInstance();

            // The per-user count that selects the branch below.
            int clearCount = user.GetOneAIClearCount();
            
            //'クリアした回数が0回だったら、一番最初を排除
            if (clearCount == 0)
            {
                ActionStringList = new List<ActionBlock>()
            {
            new ActionBlock("enemy", "attack"),
            new ActionBlock("enemy_soldier", "attack"),
            new ActionBlock("enemy_castle", "attack"),
            };

                ConditionStringList = new List<IfBlock>()
        {
                  new IfBlock("my_castle",new List<string> {"hp","castle",">","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                  new IfBlock("my_castle",new List<string> {"hp","castle","==","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                       new IfBlock("self",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
        };
            }
            else if (clearCount == 1)
            {
                // One clear adds the guard action and the five conditions that check the enemy
                // soldier's previous action.
                ActionStringList = new List<ActionBlock>()
{
                   new ActionBlock("enemy", "attack"),
            new ActionBlock("enemy_soldier", "attack"),
            new ActionBlock("enemy_castle", "attack"),
            new ActionBlock("self", "guard"),
            };

                ConditionStringList = new List<IfBlock>()
        {
                  new IfBlock("my_castle",new List<string> {"hp","castle",">","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                  new IfBlock("my_castle",new List<string> {"hp","castle","==","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                       new IfBlock("self",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                                    new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy","attack"},new int[]{0,1},new int[]{1,0}),
                                                          new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_soldier","attack"},new int[]{0,1},new int[]{1,0}),
                                                                new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_castle","attack"},new int[]{0,1},new int[]{1,0}),
                                                                      new IfBlock("enemy_soldier",new List<string> {"action","previous","self","guard"},new int[]{0,1},new int[]{1,0}),
                                                                            new IfBlock("enemy_soldier",new List<string> {"action","previous","self","at_up"},new int[]{0,1},new int[]{1,0}),
        };

            }
            else if (clearCount == 2)
            {
                // Two clears add the at_up action, plus a turn-timer range and three hp-range
                // conditions.
                ActionStringList = new List<ActionBlock>()
            {
            new ActionBlock("enemy", "attack"),
            new ActionBlock("enemy_soldier", "attack"),
            new ActionBlock("enemy_castle", "attack"),
            new ActionBlock("self", "guard"),
                          new ActionBlock("self", "at_up")
            };

                ConditionStringList = new List<IfBlock>()
        {
                  new IfBlock("my_castle",new List<string> {"hp","castle",">","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                  new IfBlock("my_castle",new List<string> {"hp","castle","==","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                       new IfBlock("self",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),

                                                    new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy","attack"},new int[]{0,1},new int[]{1,0}),
                                                          new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_soldier","attack"},new int[]{0,1},new int[]{1,0}),
                                                                new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_castle","attack"},new int[]{0,1},new int[]{1,0}),
                                                                      new IfBlock("enemy_soldier",new List<string> {"action","previous","self","guard"},new int[]{0,1},new int[]{1,0}),
                                                                            new IfBlock("enemy_soldier",new List<string> {"action","previous","self","at_up"},new int[]{0,1},new int[]{1,0}),
        new IfBlock("timer",new List<string> {"turn","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                 new IfBlock("enemy_soldier",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                      new IfBlock("my_castle",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                           new IfBlock("enemy_castle",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0})
        };

            }
            else
            {
                // Every other count, including a negative one, adds the two life-range conditions
                // to the two-clear set.
                ActionStringList = new List<ActionBlock>()
            {
            new ActionBlock("enemy", "attack"),
            new ActionBlock("enemy_soldier", "attack"),
            new ActionBlock("enemy_castle", "attack"),
            new ActionBlock("self", "guard"),
                          new ActionBlock("self", "at_up")
            };

                ConditionStringList = new List<IfBlock>()
        {
                  new IfBlock("my_castle",new List<string> {"hp","castle",">","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                  new IfBlock("my_castle",new List<string> {"hp","castle","==","enemy_castle"},new int[]{0,1},new int[]{1,0}),
                       new IfBlock("self",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                                    new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy","attack"},new int[]{0,1},new int[]{1,0}),
                                                          new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_soldier","attack"},new int[]{0,1},new int[]{1,0}),
                                                                new IfBlock("enemy_soldier",new List<string> {"action","previous","enemy_castle","attack"},new int[]{0,1},new int[]{1,0}),
                                                                      new IfBlock("enemy_soldier",new List<string> {"action","previous","self","guard"},new int[]{0,1},new int[]{1,0}),
                                                                            new IfBlock("enemy_soldier",new List<string> {"action","previous","self","at_up"},new int[]{0,1},new int[]{1,0}),
        new IfBlock("timer",new List<string> {"turn","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                 new IfBlock("enemy_soldier",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                      new IfBlock("my_castle",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                           new IfBlock("enemy_castle",new List<string> {"hp","min_max","0","50"},new int[]{0,1},new int[]{1,0}),
                                              new IfBlock("self",new List<string> {"life","min_max","1","2"},new int[]{0,1},new int[]{1,0}),
                                                   new IfBlock("enemy_soldier",new List<string> {"life","min_max","1","2"},new int[]{0,1},new int[]{1,0})
        };

            }
        }
    }

    //Ifのでボタンの作成
    void SettingIfButton()
    {
        Debug.Log(ConditionStringList.Count);
        // Same pattern as SettingActionButton: index i of ConditionButtonList pairs with index i
        // of ConditionStringList.
        for (int i = 0; i < ConditionStringList.Count; i++)
        {
            var preObj = Resources.Load("Prefabs/Craft/ConditionButton");
            var buttonObj = GameObject.Instantiate(preObj) as GameObject;
            buttonObj.GetComponent<ConditionBlockButton>().SetElement(ConditionStringList[i]);
            // Condition buttons start red, the colour ColorCommnadButton restores.
            buttonObj.GetComponent<Image>().color = aIContainerController.BLOCK_RED;
            buttonObj.transform.SetParent(ConditionButtonParentPanel.transform, false);
            ConditionButtonList.Add(buttonObj.GetComponent<Button>());
        }
    }

    /// <summary>
    /// During the pre-battle help mode the click is ignored and the panel stays open. Otherwise the
    /// container recolours the target cell and the panel hides.
    /// </summary>
    void PushCloseButton()
    {
        //対戦前のヘルプはキャンバスを閉じない
        if (User.HelpBattleMode)
        {
            return;
        }
        else
        {
            //選択していた色に戻す処理
            aIContainerController.SetButtonListColor(currentBlock);

            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the Action tab yellow and the If tab white, swaps the visible panel, and records tab
    /// 0.
    /// </summary>
    void PushActionSelectButton()
    {
        ActionSelectButton.GetComponentInChildren<Image>().color = aIContainerController.BLOCK_YELLOW;
        IfSelectButton.GetComponentInChildren<Image>().color = aIContainerController.BLOCK_WHITE;

        ActionButtonParentPanel.SetActive(true);
        ConditionButtonParentPanel.SetActive(false);

        currentPanel = 0;
    }
    /// <summary>
    /// Mirror of PushActionSelectButton for the If tab, recording tab 1.
    /// </summary>
    void PushIfSelectButton()
    {
        ActionSelectButton.GetComponentInChildren<Image>().color = aIContainerController.BLOCK_WHITE;
        IfSelectButton.GetComponentInChildren<Image>().color = aIContainerController.BLOCK_YELLOW;

        ActionButtonParentPanel.SetActive(false);
        ConditionButtonParentPanel.SetActive(true);

        currentPanel = 1;
    }

    /// <summary>
    /// Subscribes one handler per choice button. Each handler reads currentBlock when it fires, not
    /// when it is subscribed, so the latest SetCurrentBlockNumber call decides the target cell.
    /// </summary>
    void SelectButtonEventSetting()
    {
        for (int i = 0; i < ConditionButtonList.Count; i++)
        {
            // A for loop shares one variable across iterations. Without this per-iteration copy,
            // every lambda would read the final i, which equals Count and is out of range.
            int Buffi = i;
            //IfBlockを選択した時の処理
            ConditionButtonList[i].OnClickAsObservable()
                .Subscribe(_ => {
                    // Combines the template at the clicked index with the target cell's two
                    // GetArrow2D results (called with true and with false). This runs even in
                    // teach mode, where only the label is used.
                    IfBlock ifBlock = ConditionStringList[Buffi].GetCopy(
                        aIContainerController.ButtonListContainer[currentBlock[0], currentBlock[1]].GetArrow2D(true),
                        aIContainerController.ButtonListContainer[currentBlock[0], currentBlock[1]].GetArrow2D(false));
                   
                    //教えてくれるモードだったら
                    if (teachModeController.TeachMode)
                    {
                        // Clears any earlier highlight first, so only the clicked button is
                        // yellow.
                        ColorCommnadButton();
                        //色を教えてくれるモード中の色に変更
                        ConditionButtonList[Buffi].GetComponentInChildren<Image>().color = aIContainerController.BLOCK_YELLOW;
                        //教えてくれるコメントを表示
                        teachModeController.ViewThisPanel(ifBlock.GetLabel());
                    }
                    //通常モードだったら
                    else
                    {
                        aIContainerController.SetIfBlock(currentBlock[0], currentBlock[1], ifBlock);

                        // conditions[1] is the second string, for example "min_max" in
                        // {"hp","min_max","0","50"}; "castle" and "previous" conditions skip the
                        // parameter panel.
                        if (ifBlock.conditions[1] == "min_max")
                        {
                            paramSettingController.ViewThisPanel();
                        }

                        // This panel hides even when the parameter panel opens, so the parameter
                        // panel is left showing.
                        this.gameObject.SetActive(false);
                    }
                });

        }

        for (int i = 0; i < ActionButtonList.Count; i++)
        {
            int Buffi = i;

            ActionButtonList[i].OnClickAsObservable()
                .Subscribe(_ => {
                    // Stays null only if an early return happens first.
                    ActionBlock actionBlock = null;

                    // チュートリアルだった時の処理
                    if (!User.IsTutorialFinished)
                    {

                        // チュートリアルのテキストが再生中は何もしない
                        if (!mainSystem.IsTextControllerFinished())
                        {
                            // Clicks made while tutorial text is still playing are dropped without
                            // placing anything.
                            return;
                        }
                        // ボタンが押された時、チュートリアル説明のテキストを以下の状態にする
                        mainSystem.HidetutorialPanel();
                        mainSystem.FinishTutorialClickEvent(2);
                    }
                    // Taken by captured index; in the tutorial the list holds only the castle
                    // attack.
                    actionBlock = ActionStringList[Buffi];
                    Debug.Log(actionBlock.target + ":" + actionBlock.action);

                    //ヘルプバトルを遊ぶ処理
                    if (User.HelpBattleMode)
                    {
                        // In help battle only the block expected for the current CPU id continues;
                        // any other click returns before placement, so nothing changes.
                        if (IsClickHelpBattleCommandBlock(CPUDataBase.GetInstance().currentID, actionBlock.target, actionBlock.action) == true)
                        {
                            mainSystem.HidetutorialPanel();
                            mainSystem.ViewBackButton();
                            mainSystem.FinishTutorialClickEvent(2);
                        }
                        else
                        {
                            return;
                        }
                    }

                    //教えてくれるモードだったら
                    if (teachModeController.TeachMode)
                    {
                        // Same highlight handling as for conditions, using the action button list.
                        ColorCommnadButton();
                        //色を教えてくれるモード中の色に変更
                        ActionButtonList[Buffi].GetComponentInChildren<Image>().color = aIContainerController.BLOCK_YELLOW;
                        //教えてくれるコメントを表示
                        teachModeController.ViewThisPanel(actionBlock.GetLabel());
                    }
                    //通常モードだったら
                    else
                    {
                        //配置処理
                        aIContainerController.SetActionBlock(currentBlock[0], currentBlock[1], actionBlock);
                        // Placement comes before the tutorial back button, so the button appears
                        // only after a block is placed.
                        this.gameObject.SetActive(false);

                        // チュートリアルだった時の処理
                        if (!User.IsTutorialFinished)
                        {
                            mainSystem.ViewBackButton();
                        }
                    }
                });

        }

    }

    /// <summary>
    /// ヘルプ中に押したボタンが指示通りのブロックかどうか判定。
    /// </summary>
    /// <param name="_target">対象</param>
    /// <param name="_attack">アクション</param>
    /// <returns></returns>
    bool IsClickHelpBattleCommandBlock(int _number, string _target, string _attack)
    {
        // Expected blocks per id: 0 is enemy attack, 1 or 2 is self guard, 3 is self at_up, 4 is
        // enemy_castle attack. For example, id 2 with ("self","guard") passes the second check and
        // returns true, while id 2 with ("enemy","attack") matches no check and returns false, as
        // does any id outside 0–4.
        if (_number == 0 && _target == "enemy")
        {
            if (_attack == "attack")
            {
                return true;
            }
        }

        if (_number == 1 || _number == 2)
        {
            if (_target == "self")
            {
                if (_attack == "guard")
                {
                    return true;
                }
            }
        }

        if (_number == 3 && _target == "self")
        {
            if (_attack == "at_up")
            {
                return true;
            }
        }

        if (_number == 4 && _target == "enemy_castle")
        {
            if (_attack == "attack")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Must be called before a choice is clicked; y goes to index 0 and x to index 1, the order
    /// used to index ButtonListContainer.
    /// </summary>
    public void SetCurrentBlockNumber(int _y, int _x)
    {
        currentBlock[0] = _y;
        currentBlock[1] = _x;
    }
}
