/*
 * Replays a battle between the player's AI and the current CPU opponent on screen. Reset creates a
 * BattleController and runs GamePlay to fill its LogController, then shows log entry 0. The Drawer
 * coroutine walks the remaining entries, with UpdateTurn playing each recorded action's command
 * text, animations and status bars. The last entry leads to ResultView. Playback speed is set
 * through Time.timeScale, which scales every WaitForSeconds in the replay. In help mode a default
 * AI plays for the player, a tutorial text panel is advanced by TextButton, and the Craft button
 * can save a starter AI before opening the AI editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.SceneManagement;
using Suriyun;
using Random = UnityEngine.Random;

public class BattleMainSystem : MonoBehaviour
{
    [SerializeField] Button BackButton;
    [SerializeField] Button PauseButton;
    [SerializeField] Button NormalSpeedButton;
    [SerializeField] Button Speed2Button;
    [SerializeField] Button GoToAIBuildButton;
    [SerializeField] Button RestartButton;
    [SerializeField] Button ReviewButton;
    /// <summary>
    /// Each per-unit array here is indexed by playerID, 0 or 1, to match the log arrays. The views
    /// loop up to unitHp.Length, so each array needs at least that many entries.
    /// </summary>
    [SerializeField] Slider[] HPSliderList;
    [SerializeField] Slider[] MPSliderList;
    [SerializeField]
    Text[] CommandTextList;
    [SerializeField] Text TurnText;
    [SerializeField] Slider[] CastleHPSliderList;
    [SerializeField] Text[] LifeTextList;
    [SerializeField] Text[] GetUpCountText;
    [SerializeField] Text[] HPText;
    [SerializeField] Text[] MPText;
    [SerializeField] Text[] ATText;
    [SerializeField] Text[] CastleHPText;
    [SerializeField] Text ResultText;
    [SerializeField] GameObject ResultPanel;
    [SerializeField] GameObject TutorialPanel;
    /// <summary>
    /// Index 0 and 1 are the two units. Each receives its state as one string "animation,N", with N
    /// taken from animationTable, and state 1 is the one Reset restores.
    /// </summary>
    [SerializeField] AnimatorController[] animatorController;
    [SerializeField] AIRoutePanelController aiRoutePanelController;
    [SerializeField] TextController textController;
    [SerializeField] Button TextButton;
    [SerializeField] GameObject RepeatPanel;
    [SerializeField] Button CraftButton;
    [SerializeField] Button SkipButton;
    /// <summary>
    /// Loaded in Awake. It holds the player's AI JSON and the tutorial and stage-clear progress.
    /// </summary>
    User user;
    /// <summary>
    /// The opponent data. Its currentID picks the tutorial sentences, the starter AI in the Craft
    /// handler and the stage marked cleared on a win.
    /// </summary>
    CPUDataBase enemy;

    /// <summary>
    /// Recreated on every Reset. Its log is what the whole replay reads.
    /// </summary>
    BattleController battleController;
    bool IsAuto = false;
    public bool DebugMode = true;
    //アニメーションのテーブル
    Dictionary<string, int> animationTable = new Dictionary<string, int>()
    {
        //キー{commandName}
        //バリュー{animation・・・}
        {"攻撃強化", 3},
        {"防御", 4},
        {"ダメージ", 5},
        {"戦闘不能", 6},
        {"攻撃", 11},
        {"城攻撃", 13},
    };
    /// <summary>
    /// One entry per opponent, indexed by enemy.currentID in SettingTextPanel, so an id outside 0
    /// to 4 throws there. Each array is handed whole to textController.SetSentence.
    /// </summary>
    List<string[]> sentenceListTable = new List<string[]>()
    {
        new string[] {"攻城マンはひたすら城を攻撃してきます。\nこんなときは、先に兵を倒しLIFEを0にしましょう。\nいけるっしょ！！"},
        new string[] {"攻撃マンはひたすら兵士を攻撃してきます。\n優勢な場合は防御をして逃げ切るAIを設定しましょう。\n余裕っしょ！！。"},
        new string[] {"ガードマンは城を攻撃すれば反撃してきます。\n優勢な場合は攻撃せずに逃げ切るAIを設定しましょう。\n攻略は攻撃マンと同じっしょ！！"},
        new string[] {"ビックリマンは序盤攻撃力を上げてきます。\n一度も攻撃させずに倒しきるAIを設定しましょう。"},
        new string[] {"ミラーマンはこちらと同じAIで戦ってきます。\n先攻がミラーマンであることを利用するAIを設定しましょう\nちょっと厄介ものっしょ！！"},
    };

    /// <summary>
    /// Set by PushText and cleared once Update has passed it to TextUpdate, so one click advances
    /// the text at most once.
    /// </summary>
    private bool IsTextPush = false;
    /// <summary>
    /// Stays false until the first TextButton click, so Update does nothing with the text panel or
    /// RepeatPanel before then.
    /// </summary>
    private bool IsTextFirstPush = false;
    /// <summary>
    /// The Drawer coroutine instance. Reset creates it without starting it, so Start and
    /// PushRestartButton must call Reset before StartCoroutine.
    /// </summary>
    IEnumerator routine;
    bool IsStop = false;
    /// <summary>
    /// Position in the log's elementList being drawn. Reset sets it to 0, and Drawer raises it to
    /// at least 1 because entry 0 is drawn by SetInitFieldMapView.
    /// </summary>
    int index = 0;
    /// <summary>
    /// Last valid index of elementList, set in Reset as Count minus 1.
    /// </summary>
    int turnMax = 0;
    /// <summary>
    /// For each player, the command text shown before the latest one. A value of "戦闘不能" means the
    /// down animation has already played, so it is not repeated.
    /// </summary>
    string[] preCommand = new string[2];
    /// <summary>
    /// Per-player get-up countdown shown while a unit acts at 0 HP. It starts at 3, counts down,
    /// and resets to 3 otherwise.
    /// </summary>
    int[] countList = new int[2] { 3, 3 };

	private void Awake()
	{
        if (DebugMode)
        {
        }
		// Both singletons are loaded here, before Start and Reset read user.ai_string,
		// enemy.ai_string and enemy.currentID.
		user = User.GetInstance();
        enemy = CPUDataBase.GetInstance();
        user.Load();
        enemy.Load();
    }


	void Start ()
    {
        // The route panel is given the same player AI JSON that Reset hands to SettingFieldMap as
        // the player's side.
        if (User.HelpBattleMode)
        {
            // AIの読み込み
            aiRoutePanelController.Init(new AI().GetJson());
        }
        else
        {
            // AIの読み込み
            aiRoutePanelController.Init(user.ai_string);
        }
        // Before the tutorial is finished both exits are hidden. ResultView shows BackButton again
        // when the battle ends.
        if (!User.IsTutorialFinished)
        {
            BackButton.gameObject.SetActive(false);
            GoToAIBuildButton.gameObject.SetActive(false);
        }
        //ボタンのイベント
        EventSetting();
        // MP bars and texts stay hidden for the whole battle, though the views still write their
        // values.
        MPSliderList[0].gameObject.SetActive(false);
        MPSliderList[1].gameObject.SetActive(false);
        MPText[0].gameObject.SetActive(false);
        MPText[1].gameObject.SetActive(false);
        //リセットの初期化
        Reset();
        //スピードボタン初期化
        PlayButtonListActive(2);
        //ドロワー開始
        StartCoroutine(routine);

        // Hidden at first. Once the text has been clicked, Update keeps it in step with
        // textController.finish.
        RepeatPanel.SetActive(false);

        // Only help mode uses the tutorial text, chosen by the opponent's id.
        if (User.HelpBattleMode)
        {
            textController.gameObject.SetActive(true);
            SettingTextPanel();
        }
        else
        {
            textController.gameObject.SetActive(false);
        }
    }

    private void SettingTextPanel()
    {
        string[] sl = sentenceListTable[enemy.currentID];
        textController.SetSentence(sl);
    }

    void Update ()
    {
        if (!IsTextFirstPush) return;
        textController.TextUpdate(IsTextPush);
        IsTextPush = false;

        // RepeatPanel follows textController.finish every frame, so it appears once the text has
        // ended.
        RepeatPanel.SetActive(textController.finish);
    }

    //テキストを１つ進める
    void PushText()
    {
        IsTextFirstPush = true;
        IsTextPush = true;
    }

    //再生ボタンの見た目を変更
    void PlayButtonListActive(int _speed)
    {
        // All three buttons are first dimmed to alpha 160/255, then every button except the one
        // for the current mode is made fully opaque, so the active mode is the dimmed one. For
        // example, _speed 8 leaves only Speed2Button dimmed, and a value other than 0, 2 or 8
        // leaves all three dimmed.
        PauseButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 160.0f / 255.0f);
        NormalSpeedButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 160.0f / 255.0f);
        Speed2Button.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 160.0f / 255.0f);
        //一時停止中
        if (_speed == 0)
        {
            Speed2Button.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            NormalSpeedButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        //通常速度
        if (_speed == 2)
        {
            PauseButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Speed2Button.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        //高速度
        if (_speed == 8)
        {
            PauseButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            NormalSpeedButton.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
    }

	//ポーズボタンを押したときの関数
	void PushPauseButton()
    {
        PlayButtonListActive(0);
        // A time scale of 0 halts every WaitForSeconds in the replay. The frame-count waits in the
        // animation helpers still run, but only up to the next WaitForSeconds.
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// インデックス初期時の盤面を表示する
    /// </summary>
    /// <param name="_logController"></param>
    /// <param name="_index"></param>
    void SetInitFieldMapView(LogController _logController, int _index)
    {
        // Reads only the first element of the entry and sets each slider's maxValue from it, so
        // the starting values become the maxima that later views print after the slash. For
        // example, a unit starting at 30 HP shows "30/30".
        for (int i = 0; i < _logController.elementList[_index][0].unitHp.Length; i++)
        {
            HPSliderList[i].maxValue = _logController.elementList[_index][0].unitHp[i];
            HPSliderList[i].value = _logController.elementList[_index][0].unitHp[i];
            MPSliderList[i].maxValue = _logController.elementList[_index][0].unitMp[i];
            MPSliderList[i].value = _logController.elementList[_index][0].unitMp[i];
            CastleHPSliderList[i].maxValue = _logController.elementList[_index][0].castleHp[i];
            CastleHPSliderList[i].value = _logController.elementList[_index][0].castleHp[i];
            LifeTextList[i].text = _logController.elementList[_index][0].life[i].ToString();
            Debug.Log(_logController.elementList[_index][0].life[i].ToString());
            GetUpCountText[i].gameObject.SetActive(false);

            // Clearing the command text means preCommand holds an empty string after a unit's
            // first action.
            CommandTextList[i].text = string.Empty;
            HPText[i].text = string.Format("{0}/{1}"
                    , _logController.elementList[_index][0].unitHp[i]
                    , _logController.elementList[_index][0].unitHp[i]);
            // MP is shown here without a maximum, unlike the later views.
            MPText[i].text =string.Format("{0}"
                    , _logController.elementList[_index][0].unitMp[i]);
            ATText[i].text = _logController.elementList[_index][0].unitAt[i].ToString();
            CastleHPText[i].text = string.Format("{0}/{1}"
                    , _logController.elementList[_index][0].castleHp[i]
                    , _logController.elementList[_index][0].castleHp[i]);
            LifeTextList[i].text = _logController.elementList[_index][0].life[i].ToString();
        }
        TurnText.text = _logController.elementList[_index][0].turn.ToString();
        Debug.Log("SetInitFieldMapView");
    }

    void SetIndexFieldMapView(LogController _logController, int _index)
    {
        // Shows the state from the entry's second element while reading the turn number from the
        // first, so each entry must hold at least two elements.
        for (int i = 0; i < _logController.elementList[_index][0].unitHp.Length; i++)
        {
            HPSliderList[i].value = _logController.elementList[_index][1].unitHp[i];
            MPSliderList[i].value = _logController.elementList[_index][1].unitMp[i];
            CastleHPSliderList[i].value = _logController.elementList[_index][1].castleHp[i];
            LifeTextList[i].text = _logController.elementList[_index][1].life[i].ToString();
            GetUpCountText[i].gameObject.SetActive(false);

            // The maxima come from the sliders set by SetInitFieldMapView, so that view must have
            // run first on the same log.
            HPText[i].text = string.Format("{0}/{1}"
                    , _logController.elementList[_index][1].unitHp[i]
                    , HPSliderList[i].maxValue);
            MPText[i].text = string.Format("{0}/{1}"
                    , _logController.elementList[_index][1].unitMp[i]
                    , MPSliderList[i].maxValue);
            ATText[i].text = _logController.elementList[_index][1].unitAt[i].ToString();
            CastleHPText[i].text = string.Format("{0}/{1}"
                    , _logController.elementList[_index][1].castleHp[i]
                    , CastleHPSliderList[i].maxValue);
        }
        TurnText.text = _logController.elementList[_index][0].turn.ToString();
    }

    /// <summary>
    /// ドロワーの処理
    /// </summary>
    /// <param name="_logController"></param>
    /// <returns></returns>
    IEnumerator Drawer(LogController _logController)
    {
        // Entry 0 was already drawn by SetInitFieldMapView, so playback starts at 1 at the
        // earliest and never past turnMax.
        index = Mathf.Clamp(index, 1, turnMax);
        for (int i = index; i < _logController.elementList.Count; i++)
        {
            // Kept in the field, which a newly created Drawer reads as its starting point.
            index = i;

            //最後のターンなら値アップはなし
            if (index >= _logController.elementList.Count - 1)
            {
                TurnText.text = _logController.elementList[index][0].turn.ToString();
                SetIndexFieldMapView(_logController, index);
                // A unit counts as down when its HP text reads "0/max" in the same format
                // SetIndexFieldMapView wrote. The animation is skipped if the command shown before
                // that unit's latest one was already "戦闘不能".
                if (HPText[0].text == string.Format("{0}/{1}", 0, HPSliderList[0].maxValue)
                    && preCommand[0] != "戦闘不能")
                {
                    CommandTextList[0].text = "戦闘不能";
                    yield return WaitDownAnimation(animatorController[0], animationTable["戦闘不能"]);
                }
                if (HPText[1].text == string.Format("{0}/{1}", 0, HPSliderList[1].maxValue)
                    && preCommand[1] != "戦闘不能")
                {
                    CommandTextList[1].text = "戦闘不能";
                    yield return WaitDownAnimation(animatorController[1], animationTable["戦闘不能"]);
                }
                // The log's win code picks the message in ResultView.
                ResultView(_logController.win);
            }
            else
            {
                TurnText.text = _logController.elementList[index][0].turn.ToString();
                // Waits for the whole turn's animations before moving to the next entry.
                yield return UpdateTurn(_logController, index);
            }
        }
    }
    
    /// <summary>
    /// 1ターン戻るボタンの処理
    /// </summary>
    void PushBackTurnButton()
    {
        StopCoroutine(routine);

        index--;
        index = Mathf.Clamp(index, 0, turnMax);

        routine = Drawer(battleController.log);
        if (IsStop) return;
        StartCoroutine(routine);
    }

    /// <summary>
    /// ターンごとのアニメーションの処理
    /// </summary>
    /// <param name="_logController"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    IEnumerator UpdateTurn(LogController _logController, int index)
    {
        Debug.Log("UpdateTurn");
        // Each element is one recorded action, played in log order with a one-second scaled pause
        // before it. At speed 2 that pause is half a real second.
        for (int i = 0; i < _logController.elementList[index].Length; i++)
        {
            yield return new WaitForSeconds(1.0f);
            //テキストを薄くする
            CommandTextList[0].color = new Color(1.0f, 1.0f, 1.0f, 180 / 255.0f);
            CommandTextList[1].color = new Color(1.0f, 1.0f, 1.0f, 180 / 255.0f);
            var playerID = _logController.elementList[index][i].playerID;
            // Only player 0's actions update the AI route panel, and only while the route list has
            // an entry for this index.
            if (index < _logController.route.Count && playerID == 0)
                aiRoutePanelController.ViewDraw(_logController.route[index]);
            // Saved before the text is overwritten, so the down checks below can tell whether this
            // unit's earlier command was already "戦闘不能".
            preCommand[playerID] = CommandTextList[playerID].text;
            CommandTextList[playerID].text = _logController.elementList[index][i].command;
            //テキストを濃くする
            CommandTextList[playerID].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // UnitAnimation decides what to play from the command texts just written, so it must
            // come after the text update.
            yield return UnitAnimation(playerID);
            //プレイヤーの内部のステータスを表示
            DrawPlayerAction(_logController.elementList[index][i]);
            //プレイヤーのアニメーション変更
            if (_logController.elementList[index][i].unitHp[0] <= 0
                && preCommand[0] != "戦闘不能")
            {
                yield return WaitDownAnimation(animatorController[0], animationTable["戦闘不能"]);
            }
            if (_logController.elementList[index][i].unitHp[1] <= 0
                && preCommand[1] != "戦闘不能")
            {
                yield return WaitDownAnimation(animatorController[1], animationTable["戦闘不能"]);
            }
            // For example, a unit acting at 0 HP on three entries in a row shows 3, 2 and 1. From
            // the last route index on, the countdown is not shown and the branch below resets it.
            if (_logController.elementList[index][i].unitHp[playerID] == 0
                && index < _logController.route.Count - 1)
            {
                GetUpCountText[playerID].gameObject.SetActive(true);
                GetUpCountText[playerID].text = countList[playerID].ToString();
                countList[playerID]--;
            }
            else
            {
                countList[playerID] = 3;
                GetUpCountText[playerID].gameObject.SetActive(false);
            }
        }
    }

    //アニメーションを数フレーム再生する処理
    IEnumerator WaitAnimation(AnimatorController _animatorController, int _number)
    {
        _animatorController.SetInt("animation," + _number);

        yield return null; yield return null; yield return null; yield return null;
        if (animationTable["防御"] == _number)
        {
            Debug.Log("防御");
        }
        else
        {
            _animatorController.SetInt("animation,1");
        }
    }

    //アニメーションの処理
    IEnumerator UnitAnimation(int _playerID)
    {
        // Index of the other unit: 0 gives 1 and 1 gives 0.
        int _enemyID = (_playerID + 1) % 2;
        // Branches on the texts now shown: the acting unit's new command and the other unit's last
        // shown command. The other unit's command selects a guard reaction, no reaction, or a
        // damage reaction.
        if (CommandTextList[_playerID].text == "敵兵:攻撃" && CommandTextList[_enemyID].text == "防御")
        {
            //相手がガード

            //自分のアニメーションを起動
            yield return WaitAttackAnimation(animatorController[_playerID],
                                        animationTable["攻撃"]);
            //相手のアニメーションを起動
            yield return WaitGurdAnimation(animatorController[_enemyID],
                                        animationTable["防御"]);
            yield return new WaitForSeconds(0.2f);
        }
        else if (CommandTextList[_playerID].text == "敵兵:攻撃"
                && CommandTextList[_enemyID].text == "戦闘不能")
        {
            // An attack on a unit shown as "戦闘不能" plays no animation, only the short pause.
            yield return new WaitForSeconds(0.2f);
        }
        else if (CommandTextList[_playerID].text == "敵兵:攻撃")
        {
            //自分のアニメーションを起動
            yield return WaitAttackAnimation(animatorController[_playerID],
                                        animationTable["攻撃"]);
            //相手のアニメーションを起動
            yield return WaitDamageAnimation(animatorController[_enemyID],
                                        animationTable["ダメージ"]);
            yield return new WaitForSeconds(0.2f);
        }
        else if(CommandTextList[_playerID].text == "防御")
        {
            //自分がガード
            yield return new WaitForSeconds(0.2f);
        }
        else if (CommandTextList[_playerID].text == "攻撃強化")
        {
            //自分のアニメーションを起動
            yield return WaitATUpAnimation(animatorController[_playerID],
                                        animationTable["攻撃強化"]);

            yield return new WaitForSeconds(0.2f);
        }
        else if (CommandTextList[_playerID].text == "敵城:攻撃")
        {
            // The unit is moved 7 local units sideways, plus for player 0 and minus for player 1,
            // for the castle attack. It is put back at its saved position after one scaled second.
            var prex = animatorController[_playerID].gameObject.transform.localPosition.x;
            var y = animatorController[_playerID].gameObject.transform.localPosition.y;
            var z = animatorController[_playerID].gameObject.transform.localPosition.z;
            int add = 7;
            if (_playerID == 1) add = -add;
            animatorController[_playerID].gameObject.transform.localPosition = new Vector3( prex + add, y, z);
            //自分のアニメーションを起動
            yield return WaitCastleAttackAnimation(animatorController[_playerID],
                                        animationTable["城攻撃"]);

            yield return new WaitForSeconds(1.0f);

            animatorController[_playerID].gameObject.transform.localPosition = new Vector3(prex, y, z);
        }
        // One frame always passes, including for commands that match no branch.
        yield return null;
    }

    IEnumerator WaitCastleAttackAnimation(AnimatorController _animatorController, int _number)
    {
        // As in the attack and attack-up helpers, the state is held for four frames and then set
        // back to 1.
        _animatorController.SetInt("animation," + _number);

        yield return null; yield return null; yield return null; yield return null;

        _animatorController.SetInt("animation,1");
    }

    IEnumerator WaitATUpAnimation(AnimatorController _animatorController, int _number)
    {
        _animatorController.SetInt("animation," + _number);
        yield return null; yield return null; yield return null; yield return null;
        _animatorController.SetInt("animation,1");
    }

    IEnumerator WaitDownAnimation(AnimatorController _animatorController, int _number)
    {
        // Unlike the other helpers this never sets state 1, so the unit stays in the down pose
        // until Reset restores both animators.
        _animatorController.SetInt("animation," + _number);
        yield return null; yield return null; yield return null; yield return null;
    }

    IEnumerator WaitGurdAnimation(AnimatorController _animatorController, int _number)
    {
        // Same as the attack helper plus one extra frame after returning to state 1.
        _animatorController.SetInt("animation," + _number);
        yield return null; yield return null; yield return null; yield return null;
        _animatorController.SetInt("animation,1");
        yield return null;
    }

    IEnumerator WaitAttackAnimation(AnimatorController _animatorController, int _number)
    {
        _animatorController.SetInt("animation," + _number);
        yield return null; yield return null; yield return null; yield return null;
        _animatorController.SetInt("animation,1");
    }

    IEnumerator WaitDamageAnimation(AnimatorController _animatorController, int _number)
    {
        // UnitAnimation runs the attacker's helper first, so the damage reaction starts 0.3 scaled
        // seconds after the attacker's four frames.
        yield return new WaitForSeconds(0.3f);
        _animatorController.SetInt("animation," + _number);
        yield return null; yield return null; yield return null; yield return null;
        _animatorController.SetInt("animation,1");
    }

    //プレイヤーの内部のステータスを表示
    void DrawPlayerAction(LogElement _log_i)
    {
        // Shows both units' state recorded after one action. The slash values use the slider
        // maxima set in the initial view, and MP gets a maximum here, unlike the initial view.
        for (int j = 0; j < _log_i.unitHp.Length; j++)
        {
            HPSliderList[j].value = _log_i.unitHp[j];
            MPSliderList[j].value = _log_i.unitMp[j];
            CastleHPSliderList[j].value = _log_i.castleHp[j];
            LifeTextList[j].text = _log_i.life[j].ToString();

            HPText[j].text = string.Format("{0}/{1}"
                        , _log_i.unitHp[j]
                        , HPSliderList[j].maxValue);
            MPText[j].text = string.Format("{0}/{1}"
                        , _log_i.unitMp[j]
                        , MPSliderList[j].maxValue);
            ATText[j].text = _log_i.unitAt[j].ToString();
            CastleHPText[j].text = string.Format("{0}/{1}"
                        , _log_i.castleHp[j]
                        , CastleHPSliderList[j].maxValue);
        }
        //無理ゲー確認用
        if (_log_i.unitHp[0] * _log_i.unitHp[1] == 0
            && _log_i.life[0] * _log_i.life[1] == 0)
        {

        }
        TurnText.text = _log_i.turn.ToString();
    }

    //デバッグ用
    void DebugAIJson(FieldMap fieldMap)
    {
        var root = fieldMap.UnitList[0].AIJson;
        foreach (var bl in root["blockList"])
        {
            Debug.Log(bl["type"].Get<string>());
            switch (bl["type"].Get<string>())
            {
                case "BlockBase":
                    break;
                case "IfBlock":
                    Debug.Log(bl["target"].Get<string>());
                    break;
                case "ActionBlock":
                    Debug.Log(bl["target"].Get<string>());
                    Debug.Log(bl["action"].Get<string>());
                    break;
            }
        }
    }

    //リセット
    void Reset()
    {
        //パネルはなくしておく
        index = 0;
        // Panels from a finished battle are hidden and the time scale is set back to 1, since a
        // restart can follow a pause or a speed change.
        TutorialPanel.SetActive(false);
        ResultPanel.SetActive(false);
        Time.timeScale = 1.0f;
        FieldMap fieldMap = null;
        // A new controller each time, so a restart replays a newly played battle. Help mode pits
        // the default AI() JSON against the opponent's AI.
        battleController = new BattleController();
        if (User.HelpBattleMode)
        {
            battleController.SettingFieldMap(ref fieldMap, new AI().GetJson(), enemy.ai_string);
        }
        else
        {
            battleController.SettingFieldMap(ref fieldMap, user.ai_string, enemy.ai_string);
        }
        // GamePlay fills battleController.log. turnMax, the initial view and the new Drawer all
        // read it, so they must come after this call.
        battleController.GamePlay(ref fieldMap);
        turnMax = battleController.log.elementList.Count - 1;
        SetInitFieldMapView(battleController.log, 0);
        routine = Drawer(battleController.log);
        //アニメーションの状態を元に戻す
        animatorController[0].SetInt("animation,1");
        animatorController[1].SetInt("animation,1");
    }

    /// <summary>
    /// リザルト表示
    /// </summary>
    /// <param name="_win"></param>
    void ResultView(int _win)
    {
        // Time scale returns to 1 so the result screen and any scene loaded from it are not left
        // paused or sped up.
        Time.timeScale = 1.0f;
        string resultMessage;
        switch (_win)
        {
            //プレイヤーが勝利
            case 0:
            // Any win value other than 1 or 2 counts as a blue win. Only this case records the
            // stage clear for enemy.currentID, and only once the tutorial is complete.
            default:
                if (user.IsCompleteTutorial())
                {
                    user.SetStageClearList(enemy.currentID, true);
                }
                resultMessage = "青:勝利"; break;
                //敵が勝利
            case 1:
                resultMessage = "赤:勝利"; break;
            //引き分け
            case 2:
                resultMessage = "引き分け"; break;
        } 
        ResultText.text = resultMessage;
        // During the tutorial the tutorial panel appears and the BackButton hidden in Start is
        // shown again.
        if (!User.IsTutorialFinished)
        {
            TutorialPanel.SetActive(true);
            BackButton.gameObject.SetActive(true);
        }
        ResultPanel.gameObject.SetActive(true);
        ReviewButton.gameObject.SetActive(false);
        ReviewButton.gameObject.SetActive(true);

    }



    //ボタンのイベント
    void EventSetting()
    {
        //戻るボタン
        BackButton.OnClickAsObservable()
            .Subscribe(_ => PushBackButton());
        //ポーズボタン
        PauseButton.OnClickAsObservable()
            .Subscribe(_ => PushPauseButton());
        //通常速度ボタン
        NormalSpeedButton.OnClickAsObservable()
            .Subscribe(_ => PushSpeedUpButton(2));
        //高速度ボタン
        Speed2Button.OnClickAsObservable()
            .Subscribe(_ => PushSpeedUpButton(8));
        //AI作成画面に行く
        GoToAIBuildButton.OnClickAsObservable()
            .Subscribe(_ => PushGoToAIBuildButton());
        RestartButton.OnClickAsObservable()
            .Subscribe(_ => PushRestartButton());
        ReviewButton.OnClickAsObservable()
            .Subscribe(_ => PushReviewButton());
        //テキストを進める
        TextButton.OnClickAsObservable()
            .Subscribe(_ => PushText());
        // In help mode a starter AI for the current opponent is written into user.ai_string and
        // saved before the scene change. Id 0 and any unlisted id save the blank new AI(). Outside
        // help mode the saved AI is left unchanged.
        CraftButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                if (User.HelpBattleMode)
                {
                    Debug.Log("User.HelpBattleMode");
                    AI ai = new AI();
                    switch (CPUDataBase.GetInstance().currentID)
                    {
                        case 0:
                            break;
                        case 1:
                        case 2:
                            // Getlinear takes two indices and gives the blockList slot to fill.
                            // The block arguments are used as they stand.
                            ai.blockList[ai.Getlinear(0, 0)]
                                = new IfBlock("my_castle", new List<string>() { "hp", "castle", ">", "enemy_castle" }, new int[] { 0, 1 }, new int[] { 1, 0 });
                            ai.blockList[ai.Getlinear(1, 0)]
                                = new ActionBlock("enemy_castle", "attack");
                            break;
                        case 3:
                            ai.blockList[ai.Getlinear(0, 0)]
                                = new IfBlock("timer", new List<string>() { "turn", "min_max", "0", "50" }, new int[] { 0, 1 }, new int[] { 1, 0 });
                            ai.blockList[ai.Getlinear(0, 1)]
                                = new ActionBlock("enemy", "attack");
                            break;
                        case 4:
                            ai.blockList[ai.Getlinear(0, 0)]
                                = new IfBlock("enemy_soldier", new List<string>() { "action", "previous", "self", "guard" }, new int[] { 0, 1 }, new int[] { 1, 0 });
                            ai.blockList[ai.Getlinear(1, 0)]
                                = new IfBlock("enemy_soldier", new List<string>() { "action", "previous", "enemy_castle", "attack" }, new int[] { 0, 1 }, new int[] { 1, 0 });
                            ai.blockList[ai.Getlinear(2, 0)]
                                = new ActionBlock("self", "guard");
                            ai.blockList[ai.Getlinear(1, 1)]
                                = new ActionBlock("self", "guard");
                            break;
                        default:
                            break;
                    }
                    user.ai_string = ai.GetJson();
                    user.Save();
                }
                PushGoToAIBuildButton();
            });
        SkipButton.OnClickAsObservable()
            .Subscribe(_ => PushSkipButton());

    }



    void PushSkipButton()
    {
        // Time.timeScale is global and is not reset by a scene load, so it is set back to 1 before
        // leaving. Leaving this way also turns help mode off.
        Time.timeScale = 1.0f;
        User.HelpBattleMode = false;
		SceneManager.LoadScene("Main");
	}

    //ゲームをやり直すボタン
    void PushRestartButton()
    {
        Reset();
        PlayButtonListActive(2);
        StartCoroutine(routine);
    }

    //レビューする
    void PushReviewButton()
    {
        // Opens the app's store page for a review.
        var url = "market://details?id=com.DorbeRel.CommandCraft";
        Application.OpenURL(url);
    }

    /// <summary>
    /// スピードを変える
    /// </summary>
    /// <param name="_speed">2:普通 8:高速</param>
	void PushSpeedUpButton(int _speed)
    {
        // The value is used directly as the time scale, so "normal" 2 runs the replay at twice
        // real time and 8 at eight times. For example, the one-second pause before each action
        // lasts 0.125 real seconds at 8.
        Time.timeScale = _speed;
        PlayButtonListActive(_speed);
    }

    //AI作成デモへ
    void PushGoToAIBuildButton()
    {
        // The scale is reset before loading the AI editor, for the same reason as the other exits.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Craft");
    }
    
    //メイン画面に戻る
    void PushBackButton()
    {
        // Leaving here marks the tutorial finished, both through SetCompleteTutorial and in the
        // static User.IsTutorialFinished flag.
        User.HelpBattleMode = false;
        Time.timeScale = 1.0f;
        user.SetCompleteTutorial(true);
        User.IsTutorialFinished = true;
        SceneManager.LoadScene("Main");
    }

}
