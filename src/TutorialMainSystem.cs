/*
 * Runs the tutorial scene: Start hands four explanatory sentences to TextController and hides the
 * repeat panel, and button clicks set flags that Update consumes. Nothing advances until the first
 * text click; after it, each frame calls TextUpdate with whether a click arrived since the last
 * frame, and shows the repeat panel in place of the click prompt once the text reports finish.
 * Repeat reloads five sentences and restarts, and the other buttons leave for Craft or Main.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;

public class TutorialMainSystem : MonoBehaviour
{
    [SerializeField]TextController textController;
    [SerializeField]Button GoToCraftButton;

    [SerializeField]Button TextButton;
    [SerializeField]Button RepeatButton;
    [SerializeField]GameObject RepeatPanel;
    [SerializeField]GameObject clickImage;

    [SerializeField]Button SkipTutorialButton;

    /// <summary>
    /// One-frame click flag, cleared by Update after each TextUpdate.
    /// </summary>
    bool IsTextPush;
    /// <summary>
    /// Stays true after the first click and gates Update.
    /// </summary>
    bool IsTextFirstPush;

	// Use this for initialization
	void Start ()
    {
        EventSetting();
        RepeatPanel.SetActive(false);
        string[] sentence = {
            "戦闘は自動で行われ,敵が先攻で交互に行動します。",
            "勝利条件は以下のどちらかです。\n・敵城HP=0 \n・敵LIFE=0(LIFEは敵兵を撃破すると1減少)",
            "時間切れの際は　\"城のHP>LIFE\" の優先度で判定されます。\nLIFEが多かったとしても城のHPが多ければ勝利です。",
            "それでは実際にAIを構築して対戦してみましょう。",
        };
        textController.SetSentence(sentence);
	}

    // Update is called once per frame
    void Update ()
    {
        if (!IsTextFirstPush) return;
        textController.TextUpdate(IsTextPush);
        IsTextPush = false;
        RepeatPanel.SetActive(textController.finish);
        clickImage.SetActive(!textController.finish);
    }

    void EventSetting()
    {
        GoToCraftButton.OnClickAsObservable().Subscribe(_ => {
            PushGoToCraftButton();
        });

        TextButton.OnClickAsObservable().Subscribe(_ => {
            PushText();
        });

        RepeatButton.OnClickAsObservable().Subscribe(_ => {
            PushRepeatButton();
        });

        SkipTutorialButton.OnClickAsObservable().Subscribe(_ => {
            PushSkipTutorialButton();
        });
    }

    void PushSkipTutorialButton()
    {
        User.IsTutorialFinished = true;
        SceneManager.LoadScene("Main");
    }

    void PushGoToCraftButton()
    {
        SceneManager.LoadScene("Craft");
    }

    void PushRepeatButton()
    {
        // Cleared before the panels are set so they switch back to text mode at once.
        textController.finish = false;
        string[] sentence = {
            "コマンドクラフトはAIを構築して戦う自動対戦ゲームです。",
            "戦闘は自動で行われ,敵が先攻で交互に行動します。",
            "勝利条件は以下のどちらかです。\n・敵城HP=0 \n・敵LIFE=0(LIFEは敵兵を撃破すると1減少)",
            "時間切れの際は　\"城のHP>LIFE\" の優先度で判定されます。\nLIFEが多かったとしても城のHPが多ければ勝利です。",
            "それでは実際にAIを構築して対戦してみましょう。",
        };
        textController.SetSentence(sentence);
        RepeatPanel.SetActive(textController.finish);
        clickImage.SetActive(!textController.finish);
        // Acts as a click so the restarted text advances on the next Update.
        PushText();
    }

    void PushText()
    {
        IsTextFirstPush = true;
        IsTextPush = true;
    }
}
