/*
 * Main menu controller: it loads both singletons' programs in Awake, wires every menu button
 * through UniRx, and routes clicks to scene loads, panels and save-data actions. During an
 * unfinished tutorial, Start hides the normal menu and shows the tutorial window instead. The
 * high-speed button plays the player's program against each built-in opponent in turn without
 * changing scene, and marks each result. It then unlocks help battles, shows the completion panel,
 * or counts presses toward opening the shop panel.
 */
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainSystem : MonoBehaviour
{
    /// <summary>
    /// When set, shows the enemy-craft and data-reset buttons.
    /// </summary>
    [SerializeField]
    private bool Test = false;
    [SerializeField]
    private Button TutorialBattleButton;
    [SerializeField]
    private GameObject TutorialWindow;
    [SerializeField]
    private Button CraftButton;
    [SerializeField]
    private Button EnemyCraftModeButton;
    [SerializeField]
    private Button DataResetButton;
    [SerializeField]
    private Button TutorialButton;
    [SerializeField]
    private Button HighSpeedBattleModeButton;
    [SerializeField]
    private BattleButtonController battleButtonController;
    [SerializeField]
    private ShopPanelController shopPanelController;
    [SerializeField]
    private CommandgetController commandgetController;
    [SerializeField]
    private Button SkipTutorialButton;
    [SerializeField]
    private Button HelpBattleButton;
    [SerializeField]
    private HelpBattleController helpBattleController;
    [SerializeField]
    private GameObject CompletePanel;
    [SerializeField]
    private Button CompletePanelCloseButton;

    [SerializeField]
    private Button ReviewButton;

    /// <summary>
    /// Static, so the press count survives scene reloads within a run, but it is never saved.
    /// </summary>
    private static int HighSpeedClickCount = 0;

    User user;
    CPUDataBase enemy;
    private void Awake()
    {
        if (Test)
        {
        }
        user = User.GetInstance();
        enemy = CPUDataBase.GetInstance();
        // The player program must be loaded first, because CPUDataBase.Load copies it into the
        // entry named ミラーマン.
        user.Load();
        enemy.Load();
        // Refreshes the label from the singleton flag, because this menu object is rebuilt on
        // every scene load.
        EnemyCraftMode(enemy.enemyCraftMode);
        EnemyCraftModeButton.gameObject.SetActive(Test);
        DataResetButton.gameObject.SetActive(Test);
    }
    void Start()
    {
        battleButtonController.Init(this);
        EventSetting();
        TutorialWindow.gameObject.SetActive(false);
        if (!User.IsTutorialFinished)
        {
            TutorialSetting();
        }
        else
        {

        }
        shopPanelController.gameObject.SetActive(false);
        commandgetController.gameObject.SetActive(false);
        helpBattleController.gameObject.SetActive(false);
        CompletePanel.gameObject.SetActive(false);
        ReviewButton.gameObject.SetActive(true);
    }

    public void HideHighSpeedBattleModeButton()
    {
        HighSpeedBattleModeButton.gameObject.SetActive(false);
    }

    public void ViewCompletePanel()
    {
        CompletePanel.SetActive(true);
    }

    void TutorialSetting()
    {
        TutorialButton.gameObject.SetActive(false);
        CraftButton.gameObject.SetActive(false);
        TutorialWindow.gameObject.SetActive(true);
        battleButtonController.gameObject.SetActive(false);
        HelpBattleButton.gameObject.SetActive(false);
    }

    void EventSetting()
    {
        TutorialBattleButton.OnClickAsObservable().Subscribe(_ => { PushBattleButton(); });
        CraftButton.OnClickAsObservable().Subscribe(_ => { PushCraftButton(); });
        EnemyCraftModeButton.OnClickAsObservable().Subscribe(_ => { PushEnemyCraftModeButton(); });
        DataResetButton.OnClickAsObservable().Subscribe(_ => { PushDataResetButton(); });
        TutorialButton.OnClickAsObservable().Subscribe(_ => { PushTutorialButton(); });
        HighSpeedBattleModeButton.OnClickAsObservable().Subscribe(_ => { PushHighSpeedBattleModeButton(); });
        SkipTutorialButton.OnClickAsObservable().Subscribe(_ => { PushSkipTutorialButton(); });
        HelpBattleButton.OnClickAsObservable().Subscribe(_ => { PushHelpBattleButton(); });
        CompletePanelCloseButton.OnClickAsObservable().Subscribe(_ => { PushCompletePanelCloseButton(); });
        ReviewButton.OnClickAsObservable().Subscribe(_ => { PushReviewButton(); });
    }

    void PushCompletePanelCloseButton()
    {
        CompletePanel.SetActive(false);
    }

    void PushHelpBattleButton()
    {
        battleButtonController.gameObject.SetActive(false);
        helpBattleController.ViewThisPanel();
    }

    void EnemyCraftMode(bool _enemyCraftMode)
    {
        if (enemy.enemyCraftMode)
        {
            EnemyCraftModeButton.GetComponentInChildren<Text>().text = "敵AI作成モード中";
            CraftButton.gameObject.SetActive(false);
        }
        else
        {
            EnemyCraftModeButton.GetComponentInChildren<Text>().text = "敵AI作成モード";
            CraftButton.gameObject.SetActive(true);
        }
    }

    public void CloseHelpBattlePanel()
    {
        battleButtonController.gameObject.SetActive(true);
    }

    public void PushBattleButton()
    {
        SceneManager.LoadScene("Battle");
    }

    public void PushCraftButton()
    {
        SceneManager.LoadScene("Craft");
    }

    void PushEnemyCraftModeButton()
    {
        // The flag lives on the persistent singleton, so the mode stays on across scene changes.
        enemy.enemyCraftMode = !enemy.enemyCraftMode;
        EnemyCraftMode(enemy.enemyCraftMode);
    }

    void PushDataResetButton()
    {
        user.DeleteAI();
        enemy.DeleteAI();
    }

    void PushTutorialButton()
    {
        // Clears the flag and replaces the saved program with a fresh AI's JSON. It then reloads
        // that program before entering the Tutorial scene.
        User.IsTutorialFinished = false;
        // AIDataを初期化
        user.ai_string = new AI().GetJson();
        user.Save();
        user.Load();
        SceneManager.LoadScene("Tutorial");
    }

    void PushHighSpeedBattleModeButton()
    {
        int clearCount = 0;
        for (int i = 0; i < enemy.cpuList.Count; i++)
        {
            // Reloads the saved player program each round, because enemy.Load for the named entry
            // reads user.ai_string.
            user.Load();
            enemy.currentID = i;
            enemy.Load();
            BattleController battleController = new BattleController();
            FieldMap fieldMap = null;
            // fieldMap starts null and is filled in through the ref parameter.
            battleController.SettingFieldMap(ref fieldMap, user.ai_string, enemy.ai_string);
            // 1:敵城勝ち 0:自城勝ち -1:タイムオーバー
            int result = battleController.GamePlay(ref fieldMap);
            bool IsWin = false;
            // Only 0 counts as a win, per the result codes above; enemy wins and time-outs are
            // both losses.
            if (result == 0)
            {
                IsWin = true;
                clearCount++;
            }
            else
            {
                IsWin = false;
            }
            battleButtonController.SetImage(i, IsWin);
        }
        // Unlocks help battles only when this run beats more opponents than the stored count and
        // fewer than 5. For example, stored 1 and clearCount 3 saves 3 and shows the command
        // panel.
        if (user.GetOneAIClearCount() < clearCount && clearCount < 5)
        {
            user.SetOneAIClearCount(clearCount);
            commandgetController.ViewThisPanel(clearCount);
        }
        else if(clearCount == enemy.cpuList.Count)
        {
            // Beating every opponent shows the completion panel; this is reached only when the
            // first branch did not run.
            ViewCompletePanel();
        }
        else if (!user.IsPurchaseSupprtCompleted())
        {
            // Players without purchase support add one press per run, against a stored threshold
            // that defaults to 10. On reaching it, the count resets, the threshold halves with a
            // floor of 2, and the shop panel opens; for example 10 → 5 → 2 → 2.
            HighSpeedClickCount++;
            int _HighSpeedClickCount = user.GetHighSpeedMaxCount();
            if (HighSpeedClickCount >= _HighSpeedClickCount)
            {
                HighSpeedClickCount = 0;
                _HighSpeedClickCount = _HighSpeedClickCount / 2;
                if (_HighSpeedClickCount < 2)
                {
                    _HighSpeedClickCount = 2;
                }
                user.SetHighSpeedMaxCount(_HighSpeedClickCount);
                // 宣伝
                shopPanelController.ViewThisPanel();
            }
        }
    }

    void PushSkipTutorialButton()
    {
        User.IsTutorialFinished = true;
        // Reloading Main runs Start again with the flag set, so the normal menu appears.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
    }

    public void PushPurchaseComplete()
    {
        Debug.Log("購入成功！");
        user.PurchaseSupprtComplete();
    }

    public void PushPurchaseFailed()
    {
        Debug.Log("失敗！");
    }

    void PushReviewButton()
    {
        string url = "market://details?id=com.DorbeRel.CommandCraft";
        Application.OpenURL(url);
    }
}
