/*
 * Runs the AI-editing scene. Awake loads User and CPUDataBase so that Start can build the AI from
 * a saved JSON string. Start uses the enemy's string when enemyCraftMode is set and the user's
 * otherwise, hands the AI to the container controller and the setting panels, wires the buttons
 * and hides the panels. During the tutorial or help battle mode, Update advances the guide text on
 * each text-button press and places a pointer image when the text ends. The back button saves the
 * AI as JSON and returns to the Main scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unity;
using UnityEngine.UI.Extensions;  
using UnityEngine.SceneManagement;  
using UniRx;
public class CraftMainSystem : MonoBehaviour {

    [SerializeField]
    GameObject BackGroundPanel;

    [SerializeField]
    Button ResetButton;

    [SerializeField]
    Button BackButton;

    [SerializeField]
    Button MoveModeButton;


    public bool DebugMode;

    [SerializeField]
    AIContainerController aIContainerController;

    [SerializeField]
    SettingPanelController settingPanelController;

    [SerializeField]
    CommandSettingController commandSettingController;

    [SerializeField]
    ArrowSettingController arrowSettingController;

    [SerializeField]
    ParamSettingController paramSettingController;

    [SerializeField]
    GameObject clickImage;



    User user;

    CPUDataBase enemyData;

    AI AIObject;

    public int clickCount = 0;



    [SerializeField]
    TextController textController;

    [SerializeField]
    Button TextButton;


    bool IsTextPush = false;

    public bool IsFirstTutorialText = false;
    bool IsTextFirstPush = false;

    /// <summary>
    /// A row is chosen by CPU ID, or row 0 before the tutorial is finished, and its three entries
    /// are pointer positions for steps 0 to 2, so currentID must stay below the five rows here.
    /// </summary>
    public List<Vector3[]> clickImageListTable = new List<Vector3[]>()
    {
        new Vector3[]
        {
            new Vector3 (-250f, 225f,0),
            new Vector3 (-310f, 177f,0),
            new Vector3 (-477f, -370f,0)
        },

        new Vector3[]
        {
            new Vector3 (-83f, 225f,0),
            new Vector3 (165f, 177f,0),
            new Vector3 (-477f, -370f, 0)
        },

        new Vector3[]
        {
            new Vector3 (-83f, 225f,0),
            new Vector3 (165f, 177f,0),
            new Vector3 (-477f, -370f, 0)
        },

        new Vector3[]
        {
            new Vector3 (-250f, 41f,0),
            new Vector3 (316f, 177f,0),
            new Vector3 (-477f, -370f, 0)
        },

        new Vector3[]
        {
            new Vector3 (-83f, 225f,0),
            new Vector3 (9f, 177f,0),
            new Vector3 (-477f, -370f, 0)
        },
    };

    /// <summary>
    /// In help battle mode, Start writes the current CPU's entry straight into the text component,
    /// while the matching sentenceListTable entry becomes the sentence sequence.
    /// </summary>
    public List<string> sentenceFirstListTable = new List<string>()
    {
        @"先に兵を倒しLIFEを0にするAIを作りましょう。",
        @"すでにいくつかのコマンドを設定しています。",
        @"すでにいくつかのコマンドを設定しています。",
        @"すでにいくつかのコマンドを設定しています。
攻撃力をあげて反撃される前に倒しましょう。",
        @"すでにいくつかのコマンドを設定しています。
先攻が敵であることを利用して相手に防御をさせ続けましょう。"

    };

    public List<string[]> sentenceListTable = new List<string[]>()
    {
        new string[]
        {
            @"""攻撃""は敵兵を攻撃し、敵兵が戦闘不能であれば城を攻撃します。
コマンド設定から""攻撃""コマンドを設定してください。
お助けマンはここまでです。"
        },
        new string[]
        {
            @"""防御""はダメージを90%カットします。
優勢な場合は防御をして逃げ切るAIを設定しましょう。
お助けマンはここまでです。"
        },
        new string[]
        {
            @"""防御""はダメージを90%カットします。
優勢な場合は防御をして逃げ切るAIを設定しましょう。
お助けマンはここまでです。"
        },
        new string[]
        {
            @"""攻撃強化""は攻撃力が10%上昇します。
相手が仕掛けてくる前に倒しきるAIを設定しましょう。
お助けマンはここまでです。"
        },
        new string[]
        {
            @"1ターン目の相手に防御をさせて、こちらは城を攻撃するAIを設定しましょう。
お助けマンはここまでです。"
        },
    };


    void Update()
    {
        // Guide text only runs during the tutorial or in help battle mode, and only after the text
        // button has been pressed once.
        if(User.IsTutorialFinished && !User.HelpBattleMode)
        {
            return;
        }

        if(!IsTextFirstPush)
        {
            return;
        }

        textController.TextUpdate(IsTextPush);
        // Clearing the flag every frame means one press feeds exactly one frame's TextUpdate.
        IsTextPush = false; 

        if(textController.finish && !IsFirstTutorialText)
        {
            // Setting the flag first makes the pointer appear only once, at step 0, when the text
            // finishes.
            IsFirstTutorialText = true; 
            FinishTutorialClickEvent(0);            
        }

    }

    /// <summary>
    /// Moves the pointer image to the position for step _number and records the step in clickCount;
    /// for example, with the tutorial finished, currentID 3 and step 1, the pointer goes to (316,
    /// 177, 0).
    /// </summary>
    public void FinishTutorialClickEvent(int _number)
    {

        Debug.Log("FinishTutorialClickEvent:" + _number);
        clickImage.SetActive(true);
        if(User.IsTutorialFinished)
        {
            clickImage.transform.localPosition = clickImageListTable[CPUDataBase.GetInstance().currentID][_number];
        }else
        {
            clickImage.transform.localPosition = clickImageListTable[0][_number];
        }
        clickCount = _number;
        Debug.Log(_number);
    }

    void HideTutorialClickList()
    {
        clickImage.SetActive(false);
    }

    /// <summary>
    /// Loading in Awake, before this object's Start, ensures the saved AI strings are present when
    /// Start builds the AI.
    /// </summary>
    void Awake()
    {
        AIDataSetting();
    }

    void AIDataSetting()
    {
        user = User.GetInstance();
        user.Load();

        enemyData = CPUDataBase.GetInstance();
        enemyData.Load();   
    }


    void Start()
    {
        HideTutorialClickList();
        string[] stringArray = 
        {
            @"コマンドには行動と条件があります。
今は簡単のため行動のみを設定します。
誘導に従って「城を攻撃するAI」を完成させましょう。"
        };




        if(User.HelpBattleMode)
        {
            textController.uiText.text = sentenceFirstListTable[CPUDataBase.GetInstance().currentID];
            stringArray =  sentenceListTable[CPUDataBase.GetInstance().currentID];
        }

        textController.SetSentence(stringArray);

        // TutorialSetting must run before HelpBattleModeSetting: a finished tutorial hides the
        // text panel, and help mode then shows it again.
        TutorialSetting();

        HelpBattleModeSetting();

        if(enemyData.enemyCraftMode)
        {
            AIObject = new AI(enemyData.ai_string);
        }else{
            Debug.Log(user.ai_string);
            AIObject = new AI(user.ai_string);
        }

        ControllerSetting();

        EventSetting();

        // Panels are hidden only after their Init calls have subscribed their buttons.
        PanelHide();
    }

    void HelpBattleModeSetting()
    {
        if(User.HelpBattleMode)
        {
            textController.gameObject.SetActive(true);
            ResetButton.gameObject.SetActive(false);
            BackButton.gameObject.SetActive(false);
            MoveModeButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Before the tutorial is finished, this hides the reset, back and move-mode buttons;
    /// ViewBackButton is how the back button is shown again.
    /// </summary>
    void TutorialSetting()
    {
        if(DebugMode)
        {

        }

        if(User.IsTutorialFinished)
        {
            HidetutorialPanel();
        }else
        {
            user.SetTutorial();
            ResetButton.gameObject.SetActive(false);
            BackButton.gameObject.SetActive(false);
            MoveModeButton.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// The container is initialised first because every panel receives it in its own Init call.
    /// </summary>
    void ControllerSetting()
    {
        aIContainerController.Init(AIObject);
        settingPanelController.Init(aIContainerController);
        commandSettingController.Init(aIContainerController);
        paramSettingController.Init(AIObject,aIContainerController);
        arrowSettingController.Init(AIObject,aIContainerController);
    }


    void PanelHide()
    {
        settingPanelController.gameObject.SetActive(false);
        commandSettingController.gameObject.SetActive(false);
        paramSettingController.gameObject.SetActive(false);
        arrowSettingController.gameObject.SetActive(false);     
    }

    void ViewTutorial2ndPanel()
    {
       
    }

    public void HidetutorialPanel()
    {     
        textController.gameObject.SetActive(false);      
    }


    public void PushBlockTutorial()
    {
        
    }
    

    Color BG_PANEL_COLOR = Color.white ;
    void EventSetting()
    {
        BackButton.OnClickAsObservable().Subscribe(_=>{
            PushBackButton();
        });

        ResetButton.OnClickAsObservable().Subscribe(_=>{
            PushResetButton();
        });

        MoveModeButton.OnClickAsObservable().Subscribe(_=>{
            PushMoveModeButton();
        });


        // The first press also unlocks the text handling in Update through IsTextFirstPush.
        TextButton.OnClickAsObservable().Subscribe(_=>{
            IsTextPush = true;
            IsTextFirstPush = true;
        });

    }

    /// <summary>
    /// Replaces the AI with a new empty one, rebuilds the block grid from it and closes any open
    /// setting panel.
    /// </summary>
    void PushResetButton()
    {

        AIObject =  new AI();
        aIContainerController.ResetBlockList(AIObject);
        PanelHide();
    }


    void PushBackButton()
    {
        SaveAIData();
        // Cleared before the scene load so the next scene starts outside help battle mode.
        User.HelpBattleMode = false;
        SceneManager.LoadScene("Main"); 
    }

    /// <summary>
    /// Toggles the container's move mode and shows the state with the button label and a black
    /// background, restoring white when it turns off.
    /// </summary>
    void PushMoveModeButton()
    {
        aIContainerController.ChangeMoveMode();
        
        if(aIContainerController.MoveMode)
        {
            MoveModeButton.GetComponentInChildren<Text>().text = "移動モード中";
            BackGroundPanel.GetComponent<Image>().color = Color.black;

        }else
        {
            MoveModeButton.GetComponentInChildren<Text>().text = "移動モード";
            BackGroundPanel.GetComponent<Image>().color = BG_PANEL_COLOR;
        }
    }


    public bool IsTextControllerFinished()
    {
        return textController.finish;
    }

    public void ViewBackButton()
    {
        BackButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// The JSON goes back to the same store Start read it from, since both places test
    /// enemyCraftMode.
    /// </summary>
    private void SaveAIData()
    {
        if(enemyData.enemyCraftMode)
        {        
            enemyData.ai_string = AIObject.GetJson();
            enemyData.Save();
        }else{
            user.ai_string = AIObject.GetJson();
            Debug.Log(user.ai_string);
            user.Save();
        }
    }
}
